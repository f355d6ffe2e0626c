/*
 * Main menu actions: StartGame loads MainScene only when Update last saw two or more connected
 * gamepads, and QuitGame closes the application.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    private bool allGamepadsConnected = false;

    private void Update()
    {
        Debug.Log(Gamepad.all.Count);
        if(Gamepad.all.Count >= 2)
        {
            allGamepadsConnected = true;
        }
        else
        {
            allGamepadsConnected = false;
        }
    }
    public void StartGame()
    {
        if(allGamepadsConnected)
            SceneManager.LoadScene("MainScene");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
