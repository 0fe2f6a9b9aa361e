/*
 * One row of the admin employer list: the admin panel sets the three public strings and calls
 * postavi to show them, and the row's buttons route edit and delete back through
 * AdminPanelScript.instance.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class ZaposleniScipt : MonoBehaviour
{
    public TMP_InputField imeFirme;
    public TMP_InputField pretplacenDo;
    public TMP_InputField mozeDaKoristi;
    [HideInInspector]public string ime_firme;
    [HideInInspector] public string pretpalcen_do;
    [HideInInspector] public string moze_da_koristi;
    public void postavi()
    {
        imeFirme.text = ime_firme;
        pretplacenDo.text = pretpalcen_do;
        mozeDaKoristi.text = moze_da_koristi;
    }
    public void pregledaj()
    {

    }
    public void izmeni()
    {
        StartCoroutine(AdminPanelScript.instance.PrikaziInformacije(true, ime_firme));

    }
    public void obrisi()
    {
        Debug.Log("aaaaa");
        StartCoroutine(waitForAnswer());
        
    }
    /// <summary>
    /// Shows the yes/no dialog and polls the shared answer once a second; 0 means no answer yet,
    /// and only 1 starts the delete.
    /// </summary>
    IEnumerator waitForAnswer()
    {
        Debug.Log("bbbb");
        // StartCoroutine runs showYesNoMessage up to its first yield at once, so the answer is
        // already reset to 0 before polling begins.
        StartCoroutine(globalScript.instance.showYesNoMessage("System info", "Da li ste sigurni da zelite da obrisete firmu: " + ime_firme + " ?"));
        Debug.Log("eeeee");
        yield return new WaitForSeconds(1f);
        while (globalScript.instance.yesNoAnswer == 0)
        {
            yield return new WaitForSeconds(1f);
        }
        if (globalScript.instance.yesNoAnswer == 1)
        {
            StartCoroutine(AdminPanelScript.instance.obrisiKorisnika(ime_firme));
        }
    }
}
