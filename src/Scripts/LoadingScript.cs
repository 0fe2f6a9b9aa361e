/*
 * Checks at startup whether the server answers, then moves to the login scene or shows why it
 * cannot. Start begins the loading overlay, waits for checkForServer to finish, and then reads the
 * two fields that checkForServer set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
public class LoadingScript : MonoBehaviour
{
    bool serverAvailable;
    string serverMessage = "";
    [System.Obsolete]
    IEnumerator Start()
    {
        
        StartCoroutine(globalScript.instance.loadingTextAnimation());
        // Yields on the inner coroutine so that serverAvailable and serverMessage are set before
        // they are read.
        yield return StartCoroutine(checkForServer());
        if (serverAvailable == true)
        {
            SceneManager.LoadScene("LogIn");
        }
        else
        {
            // serverMessage is empty when the request failed, and holds the body when the server
            // replied with anything other than the expected text.
            if (string.IsNullOrEmpty(serverMessage))
            {
                globalScript.instance.showOkMessage("System message", "Server is offline");
            }
            else
            {
                globalScript.instance.showOkMessage("System message", serverMessage);
            }
            
        }
    }
    [System.Obsolete]
    IEnumerator checkForServer()
    {


        using (UnityWebRequest www = UnityWebRequest.Get("http://localhost:3333"))
        {
            www.timeout = 10;
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                serverAvailable = false;
            }
            else
            {
                serverMessage = www.downloadHandler.text;
                if (serverMessage == "UspesnoPovezivanje")
                {
                    serverAvailable = true;
                }
                else
                {
                    serverAvailable = false;
                }
            }
        }
    }

}
