/*
 * Clears the automatic sign-in flag and returns to the login scene, leaving the saved credentials
 * in place for prefilling.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class LogOut : MonoBehaviour
{
    public void Logout()
    {
        PlayerPrefs.SetInt("LoggedIn", 0);
        SceneManager.LoadScene("LogIn");
    }
}
