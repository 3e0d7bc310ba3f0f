/*
 * Button handler that prints a message and quits the application.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour
{
    public void CloseGameNow()
    {
        print("pressed this!");
        Application.Quit();
    }
}
