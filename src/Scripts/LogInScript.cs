/*
 * Signs a user in, either automatically from saved credentials or from the form, and sends them to
 * the scene for their role. logIn posts the email and password, parses the returned user into
 * globalScript.instance.korisnik, and saves the credentials with a LoggedIn flag. Admins go
 * through getReadyForAdmin, which loads the employer list onto the shared user before opening the
 * admin scene. The logingin flag blocks a second sign-in while one is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using static globalScript;
public class LogInScript : MonoBehaviour
{
    public TMP_InputField inputEmail;
    public TMP_InputField inputLozinka;
    bool logingin;
    /// <summary>
    /// Wrapper that lets JsonUtility read the employer array as a field.
    /// </summary>
    private class Root
    {
        public List<Poslodavac> poslodavci;
    }
    void Start()
    {
        // Hides the overlay started by the loading scene, since globalScript and its overlay carry
        // across scenes.
        globalScript.instance.stopLoadingTextAnimatio();
        // LoggedIn is 1 after a successful sign-in and 0 after logout or an unknown role; when it
        // is 1, the stored email and password are sent again without user input.
        if (PlayerPrefs.GetInt("LoggedIn") == 1)
        {
            logingin = true;
            StartCoroutine(globalScript.instance.loadingTextAnimation());
            StartCoroutine(logIn(PlayerPrefs.GetString("email"), PlayerPrefs.GetString("lozinka")));
        }
        // Prefills the form from the saved credentials, which logout leaves in place.
        if (PlayerPrefs.HasKey("email"))
        {
            inputEmail.text = PlayerPrefs.GetString("email");
            inputLozinka.text = PlayerPrefs.GetString("lozinka");
        }
        
    }
    public void LogIn()
    {
        // Ignores clicks while a sign-in request is in flight.
        if (logingin) return;
        string email = "";
        string lozinka = "";
        if (string.IsNullOrEmpty(inputEmail.text))
        {
            globalScript.instance.showOkMessage("System message", "Niste uneli email adresu");
            return;
        }
        else
        {
            email = inputEmail.text;
        }
        if (string.IsNullOrEmpty(inputLozinka.text))
        {
            globalScript.instance.showOkMessage("System message", "Niste uneli lozinku adresu");
            return;
        }
        else
        {
            lozinka = inputLozinka.text;
        }
        logingin=true;
        StartCoroutine(globalScript.instance.loadingTextAnimation());
        StartCoroutine(logIn(email, lozinka));
    }
    [System.Obsolete]
    IEnumerator logIn(string email,string lozinka)
    {
        WWWForm form = new WWWForm();
        form.AddField("email", email);
        form.AddField("lozinka", lozinka);
        using (UnityWebRequest www = UnityWebRequest.Post("http://localhost:3333/prijava", form))
        {
            www.timeout = 8;
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                globalScript.instance.showOkMessage("System message", www.error);
                globalScript.instance.stopLoadingTextAnimatio();
                logingin =false;
            }
            else
            {
                string korisnik = www.downloadHandler.text;
                // An empty JSON array means no user matched the credentials.
                if (korisnik == "[]")
                {
                    globalScript.instance.showOkMessage("System message", "Pogresan email ili lozinka");
                    globalScript.instance.stopLoadingTextAnimatio();
                    logingin = false;
                    yield break;
                }
                // The user arrives as a one-element array, so removing the brackets leaves an
                // object JsonUtility can parse: [{...}] becomes {...}.
                korisnik = korisnik.Remove(0, 1);
                korisnik = korisnik.Remove(korisnik.Length - 1, 1);
                globalScript.instance.korisnik = JsonUtility.FromJson<Korisnik>(korisnik);
                globalScript.instance.stopLoadingTextAnimatio();
                // Credentials are stored before the role check; an unknown role resets LoggedIn
                // below so the next start will not sign in automatically.
                PlayerPrefs.SetInt("LoggedIn", 1);
                PlayerPrefs.SetString("email", email);
                PlayerPrefs.SetString("lozinka", lozinka);
                if (globalScript.instance.korisnik.rola == "admin")
                {

                    StartCoroutine(getReadyForAdmin());

                }
                else if (globalScript.instance.korisnik.rola == "poslodavac")
                {
                    SceneManager.LoadScene("poslodavacPanel");
                }
                else if (globalScript.instance.korisnik.rola == "radnik")
                {
                    SceneManager.LoadScene("radnikPanel");

                }
                else
                {
                    PlayerPrefs.SetInt("LoggedIn", 0);
                    globalScript.instance.showOkMessage("System message", "Nepoznata rola,javite se administratoru");
                }
                logingin = false;
            }
        }
        
    }
    IEnumerator getReadyForAdmin()
    {
        using (UnityWebRequest www = UnityWebRequest.Get("http://127.0.0.1:3333/admin"))
        {
            www.timeout = 8;
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                globalScript.instance.showOkMessage("System message", www.error);
                globalScript.instance.stopLoadingTextAnimatio();
            }
            else
            {
                string text = www.downloadHandler.text;
                if (text == "[]")
                {
                    globalScript.instance.showOkMessage("System message", "Nema registrovanih korisnika");
                    globalScript.instance.korisnik.poslodavci = new List<Poslodavac>();
                    globalScript.instance.stopLoadingTextAnimatio();
                }
                else
                {
                    text = "{\"poslodavci\":" + text + "}";
                    Root r = JsonUtility.FromJson<Root>(text);
                    globalScript.instance.korisnik.poslodavci = r.poslodavci;
                }
            }
            // Opens the admin scene in every outcome; after an error the list keeps whatever value
            // the parsed user gave it.
            SceneManager.LoadScene("adminPanel");
        }
    }
}
