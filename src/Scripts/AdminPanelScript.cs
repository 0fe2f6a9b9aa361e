/*
 * Drives the admin screen: it lists every employer held on the shared user object and runs one
 * form for adding or editing an employer, plus a delete request. Start builds one row per entry in
 * globalScript.instance.korisnik.poslodavci, and each row calls back through the static instance
 * to open the form or to delete. PrikaziInformacije fills or clears the form and sets the button
 * text, which dodajKorisnika later reads to choose between the add and edit requests. After a
 * successful add, edit or delete, refleshData fetches the list again, stores it on the shared user
 * and reloads the scene so Start rebuilds the rows.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections.Generic;
public class AdminPanelScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so row items can reach this panel through static access; it holds the most
    /// recently awakened panel.
    /// </summary>
    public static AdminPanelScript instance;
    public GameObject kontent;
    public GameObject radnikItemPrefab;

    [Header("Korisnik informacije")]
    [SerializeField] GameObject korisnikInformacije;
    [SerializeField] TMP_InputField inputIme;
    [SerializeField] TMP_InputField inputPrezime;
    [SerializeField] TMP_InputField inputEmail;
    [SerializeField] TMP_InputField inputLozinka;
    [SerializeField] TMP_InputField inputImeFirme;
    [SerializeField] TMP_InputField inputPretplacenDo;
    [SerializeField] TMP_InputField inputMozeDaKoristi;
    [SerializeField] TextMeshProUGUI dugmeTekst;
    /// <summary>
    /// Firm name the form was loaded with in edit mode; it is sent as ime_firme_staro so the server
    /// can find the record even if the user changed the firm name field.
    /// </summary>
    string ime_firme_staro;

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        // Expects korisnik.poslodavci to be filled before this scene loads, either by
        // LogInScript's admin fetch or by refleshData; each entry yields one row whose fields are
        // copied in and shown by postavi.
        for (int i = 0; i < globalScript.instance.korisnik.poslodavci.Count; i++)
        {
            GameObject go = GameObject.Instantiate(radnikItemPrefab, kontent.transform);
            go.transform.SetParent(kontent.transform);
            ZaposleniScipt item = go.GetComponent<ZaposleniScipt>();
            item.ime_firme = globalScript.instance.korisnik.poslodavci[i].ime_firme;
            item.pretpalcen_do = globalScript.instance.korisnik.poslodavci[i].pretplacen_do;
            item.moze_da_koristi = globalScript.instance.korisnik.poslodavci[i].moze_da_koristi;
            item.postavi();
        }
    }
    public void PrikaziDodajKorisnika()
    {
        // Add mode: the coroutine clears every field and sets the button to Dodaj without making
        // any request.
        StartCoroutine(PrikaziInformacije(false));
    }
    /// <summary>
    /// Checks the form field by field and stops at the first failure with a message; only when
    /// every check passes does it start the loading overlay and a request.
    /// </summary>
    public void dodajKorisnika()
    {
        if (string.IsNullOrEmpty(inputIme.text))
        {
            globalScript.instance.showOkMessage("System message", "Unesi ime");
            return;
        }
        if (string.IsNullOrEmpty(inputPrezime.text))
        {
            globalScript.instance.showOkMessage("System message", "Unesi prezime");
            return;
        }
        if (string.IsNullOrEmpty(inputEmail.text))
        {
            globalScript.instance.showOkMessage("System message", "Unesi email");
            return;
        }
        if (string.IsNullOrEmpty(inputImeFirme.text))
        {
            globalScript.instance.showOkMessage("System message", "Unesi ime firme");
            return;
        }
        if (string.IsNullOrEmpty(inputPretplacenDo.text))
        {
            globalScript.instance.showOkMessage("System message", "Unesi rok do kad je pretplacen");
            return;
        }
        // && binds tighter than ||, so this rejects empty text and anything other than exactly 0
        // or 1.
        if (string.IsNullOrEmpty(inputMozeDaKoristi.text) || inputMozeDaKoristi.text != "1" && inputMozeDaKoristi.text != "0")
        {
            globalScript.instance.showOkMessage("System message", "Unesi 0 ili 1 da li korisnik moze da koristi");
            return;
        }
        // Only checks that an @ appears somewhere in the text, so even a bare a@ passes.
        bool emailIsGood = false;
        for (int i = 0; i < inputEmail.text.Length; i++)
        {
            if (inputEmail.text[i] == '@')
            {
                emailIsGood = true;
                break;
            }
        }
        if (!emailIsGood)
        {
            globalScript.instance.showOkMessage("System message", "Unesite ispravni email");
            return;
        }
        // Example: 2030-05-17 splits into 2030, 05 and 17 and becomes 17 May 2030; parts beyond
        // the third are ignored, and a non-number or out-of-range part such as month 13 throws and
        // is caught below.
        string[] datum = inputPretplacenDo.text.Split('-');
        if (datum.Length < 3)
        {
            globalScript.instance.showOkMessage("System message", "Datum mora da bude u formatu YYYY-MM-DD");
            return;
        }
        DateTime dateVal;
        try
        {
            dateVal = new DateTime(Int32.Parse(datum[0]), Int32.Parse(datum[1]), Int32.Parse(datum[2]));
        }
        catch (Exception)
        {
            globalScript.instance.showOkMessage("System message", "Datum mora da bude u formatu YYYY-MM-DD");
            return;
        }
        // The parsed date has midnight as its time, so today's date is already earlier than Now
        // and is rejected; only tomorrow or later passes.
        if (dateVal < DateTime.Now)
        {
            globalScript.instance.showOkMessage("System message", "Datum mora da bude buducnosti");
            return;
        }
        StartCoroutine(globalScript.instance.loadingTextAnimation());
        // The button text set by PrikaziInformacije decides the request: Dodaj adds a new
        // employer, and Izmeni edits the one loaded into the form.
        if (dugmeTekst.text == "Dodaj")
        {
            StartCoroutine(dodajPoslodavca());
        }
        else if (dugmeTekst.text == "Izmeni")
        {
            StartCoroutine(izmeniPoslodavca());
        }
        
    }
    IEnumerator dodajPoslodavca()
    {
        // Sends every form field as posted form data; the password field is not checked above and
        // may be empty.
        WWWForm form = new WWWForm();
        form.AddField("ime", inputIme.text);
        form.AddField("prezime", inputPrezime.text);
        form.AddField("email", inputEmail.text);
        form.AddField("lozinka", inputLozinka.text);
        form.AddField("ime_firme", inputImeFirme.text);
        form.AddField("pretplacen_do", inputPretplacenDo.text);
        form.AddField("moze_da_koristi", inputMozeDaKoristi.text);


        using (UnityWebRequest www = UnityWebRequest.Post("http://localhost:3333/admin/dodajPoslodavca", form))
        {
            www.timeout = 10;
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                globalScript.instance.showOkMessage("System message", www.error);
                globalScript.instance.stopLoadingTextAnimatio();
            }
            else
            {
                string response = www.downloadHandler.text;
                globalScript.instance.stopLoadingTextAnimatio();
                // Only the exact body Uspesno counts as success, which restarts the overlay and
                // runs refleshData; any other reply just hides the overlay with no message.
                if (response == "Uspesno")
                {
                    globalScript.instance.showOkMessage("System info", "Poslodavac uspesno dodat");
                    StartCoroutine(globalScript.instance.loadingTextAnimation());
                    StartCoroutine(refleshData());
                }
            }
        }
    }
    IEnumerator refleshData()
    {
        yield return new WaitForSeconds(2);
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
                // An empty JSON array means there are no employers; the list is replaced with an
                // empty one so Start builds no rows.
                if (text == "[]")
                {
                    globalScript.instance.showOkMessage("System message", "Nema registrovanih korisnika");
                    globalScript.instance.korisnik.poslodavci = new List<globalScript.Poslodavac>();
                    globalScript.instance.stopLoadingTextAnimatio();
                }
                else
                {
                    // JsonUtility cannot parse a top-level array, so the array is wrapped as the
                    // poslodavci field of Root: [{...}] becomes {"poslodavci":[{...}]}.
                    text = "{\"poslodavci\":" + text + "}";
                    Root r = JsonUtility.FromJson<Root>(text);
                    globalScript.instance.korisnik.poslodavci = r.poslodavci;
                }
            }
            globalScript.instance.stopLoadingTextAnimatio();
            // Reloads the current scene in every outcome, even after an error; the shared user
            // lives on the persistent globalScript, so the new Start reads the updated list.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
    /// <summary>
    /// Started by a row after the user confirms deletion; the firm name is the only key sent.
    /// </summary>
    public IEnumerator obrisiKorisnika(string ime_firme)
    {
        StartCoroutine(globalScript.instance.loadingTextAnimation());
        WWWForm form = new WWWForm();
        form.AddField("ime_firme", ime_firme);
        using (UnityWebRequest www = UnityWebRequest.Post("http://127.0.0.1:3333/admin/obrisiPoslodavca", form))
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
                string response = www.downloadHandler.text;
                globalScript.instance.stopLoadingTextAnimatio();
                if (response == "Uspesno")
                {
                    StartCoroutine(globalScript.instance.loadingTextAnimation());
                    globalScript.instance.showOkMessage("System info", "Poslodavac uspesno obrisan");
                    StartCoroutine(refleshData());
                }
            }
        }
    }
    /// <summary>
    /// Wrapper that lets the wrapped JSON array map onto a field JsonUtility can fill.
    /// </summary>
    private class Root
    {
        public List<globalScript.Poslodavac> poslodavci;
    }
    /// <summary>
    /// Shape of one employer record returned for editing; JsonUtility matches these fields to JSON
    /// keys by name, and all values arrive as strings.
    /// </summary>
    private class Podaci
    {
        public string ime;
        public string prezime;
        public string email;
        public string lozinka;
        public string ime_firme;
        public string pretplacen_do;
        public string moze_da_koristi;
    }
    /// <summary>
    /// With popuniInformacije true it loads the named employer from the server into the form and
    /// switches to edit mode; with false it clears the form for adding.
    /// </summary>
    public IEnumerator PrikaziInformacije(bool popuniInformacije, string ime_firme="")
    {
        if (popuniInformacije)
        {
            StartCoroutine(globalScript.instance.loadingTextAnimation());
            WWWForm form = new WWWForm();
            ime_firme_staro = ime_firme;
            form.AddField("ime_firme", ime_firme);
            using (UnityWebRequest www = UnityWebRequest.Post("http://localhost:3333/admin/ucitajPodatkeOPoslodavcu", form))
            {
                www.timeout = 10;
                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError)
                {
                    globalScript.instance.showOkMessage("System message", www.error);
                    globalScript.instance.stopLoadingTextAnimatio();
                }
                else
                {
                    string response = www.downloadHandler.text;
                    // A body under ten characters is treated as an error reply rather than a
                    // record.
                    if (response.Length < 10)
                    {
                        globalScript.instance.showOkMessage("System message", "Doslo je do greske,pokusajte kasnije ili se javite administratoru");
                        globalScript.instance.stopLoadingTextAnimatio();
                    }
                    else
                    {
                        // The record arrives as a one-element JSON array, so dropping the first
                        // and last characters leaves the object: [{...}] becomes {...}.
                        response = response.Remove(response.Length - 1, 1);
                        response = response.Remove(0, 1);
                        Podaci p = JsonUtility.FromJson<Podaci>(response);
                        inputIme.text = p.ime;
                        inputPrezime.text = p.prezime;
                        inputEmail.text = p.email;
                        inputLozinka.text = p.lozinka;
                        inputImeFirme.text = p.ime_firme;
                        inputPretplacenDo.text = p.pretplacen_do;
                        inputMozeDaKoristi.text = p.moze_da_koristi;
                        dugmeTekst.text = "Izmeni";
                        globalScript.instance.stopLoadingTextAnimatio();
                    }
                }
            }
        }
        else
        {
            inputIme.text = "";
            inputPrezime.text = "";
            inputEmail.text = "";
            inputLozinka.text = "";
            inputImeFirme.text = "";
            inputPretplacenDo.text = "";
            inputMozeDaKoristi.text = "";
            dugmeTekst.text = "Dodaj";
        }
        // The form opens in every branch, including after a failed request, with whatever values
        // and button text the fields already held.
        korisnikInformacije.SetActive(true);
    }
    IEnumerator izmeniPoslodavca()
    {
        WWWForm form = new WWWForm();
        form.AddField("ime", inputIme.text);
        form.AddField("prezime", inputPrezime.text);
        form.AddField("email", inputEmail.text);
        form.AddField("lozinka", inputLozinka.text);
        form.AddField("ime_firme", inputImeFirme.text);
        form.AddField("pretplacen_do", inputPretplacenDo.text);
        form.AddField("moze_da_koristi", inputMozeDaKoristi.text);
        // Identifies which record to change, since ime_firme may now hold a new name.
        form.AddField("ime_firme_staro", ime_firme_staro);

        using (UnityWebRequest www = UnityWebRequest.Post("http://localhost:3333/admin/izmeniPoslodavca", form))
        {
            www.timeout = 10;
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                globalScript.instance.showOkMessage("System message", www.error);
                globalScript.instance.stopLoadingTextAnimatio();
            }
            else
            {
                string response = www.downloadHandler.text;
                globalScript.instance.stopLoadingTextAnimatio();
                if (response == "Uspesno")
                {
                    globalScript.instance.showOkMessage("System info", "Poslodavac uspesno izmenjen");
                    StartCoroutine(globalScript.instance.loadingTextAnimation());
                    StartCoroutine(refleshData());
                }
            }
        }
    }


}
