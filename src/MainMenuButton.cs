/*
 * Button handler that logs a marker and then loads the MainMenuScreen scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuButton : MonoBehaviour
{
    public void MainMenu()
    {
        Debug.Log("?");
        SceneManager.LoadScene("MainMenuScreen");
    }
}
