/*
 * Keeps one persistent object across scenes that holds the signed-in user and drives three shared
 * UI pieces: an OK message box, a yes/no dialog and a loading overlay. Other scripts reach it
 * through the static instance, which Awake sets along with DontDestroyOnLoad. The yes/no dialog
 * reports through the yesNoAnswer field, which setAnswer writes and callers poll.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class globalScript : MonoBehaviour
{
  public static globalScript instance;

    public Korisnik korisnik;
    [Header("okDialog")]
    [SerializeField] GameObject okMessageGO;
    [SerializeField] TextMeshProUGUI okTitle;
    [SerializeField] TextMeshProUGUI okMessageText;

    [Header("loadingGo")]
    [SerializeField] GameObject loadingGO;
    [SerializeField] TextMeshProUGUI loadingText;

    [Header("yesNoDialog")]
    [SerializeField] GameObject yesNoMessageGO;
    [SerializeField] TextMeshProUGUI yesNoTitle;
    [SerializeField] TextMeshProUGUI yesNoMessageText;
    /// <summary>
    /// Holds 0 while the yes/no dialog waits; any other value set through setAnswer ends the wait,
    /// and callers treat 1 as yes.
    /// </summary>
    [HideInInspector] public int yesNoAnswer;
    void Awake()
    {
        korisnik = new Korisnik();
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
    public void showOkMessage(string title,string message)
    {
        okTitle.text = title;
        okMessageText.text = message;
        okMessageGO.SetActive(true);
    }

    public IEnumerator showYesNoMessage(string title, string message)
    {
        yesNoAnswer = 0;
        yesNoTitle.text = title;
        yesNoMessageText.text = message;
        yesNoMessageGO.SetActive(true);
        Debug.Log("cccccc");
        // Polls every half second, so the dialog closes up to 0.5 s after an answer.
        while (yesNoAnswer == 0)
        {
            yield return new WaitForSeconds(.5f);
        }
        Debug.Log("ddddd");
        yesNoMessageGO.SetActive(false);
    }
    public void setAnswer(int answerId)
    {
        yesNoAnswer = answerId;
    }
    public IEnumerator loadingTextAnimation()
    {
        loadingGO.SetActive(true);
        // Frames cycle once a second: pointer goes 0, 1, 2, 3 and then wraps to 0, so the dots
        // grow from none to three and start over.
        string[] text = { "Loading", "Loading.", "Loading..", "Loading..." };
        int pointer = 0;
        while (loadingText.gameObject.activeSelf)
        {
            loadingText.text = text[pointer];
            pointer++;
            if (pointer >= text.Length)
            {
                pointer = 0;
            }
            yield return new WaitForSeconds(1);
        }
    }
    public void stopLoadingTextAnimatio()
    {
        StopCoroutine(loadingTextAnimation());
        loadingGO.SetActive(false);
    }

    /// <summary>
    /// Marked Serializable so JsonUtility can fill it from the server's user JSON; its field names
    /// must match the JSON keys.
    /// </summary>
    [System.Serializable]
    public class Korisnik
    {
        public string ime;
        public string prezime;
        public string email;
        public string lozinka;
        public string rola;
        public List<Poslodavac> poslodavci;
    }
    [System.Serializable]
    public class Poslodavac
    {
        public string ime_firme;
        public string pretplacen_do;
        public string moze_da_koristi;
    }
}
