/*
 * Drives the game from standard input. Main boots the scenes, then passes each line to Run, which
 * turns it into a key press, a touch, a reflected button call or a plain wait and then advances
 * the host's frames. Status is printed after every command: the active scene and, in a level, the
 * player's cell, life, fish count and door state, or on the main menu the two volumes.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: boots the game, then reads one command a line and prints a status line after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Boot();
        string line;
        // Stops at end of input or once the game has asked to quit.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line);
            Console.WriteLine(Status());
        }
    }

    // up | down | left | right | touch X Y PHASE | click OBJECT METHOD [ARG] | wait SECONDS
    public static void Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length == 0 ? "" : words[0])
        {
            case "up":
            case "down":
            case "left":
            case "right":
                // The word plus "Arrow", parsed ignoring case, names the key: "left" gives
                // KeyCode.LeftArrow.
                Input.PressKey(Enum.Parse<KeyCode>(words[0] + "Arrow", true));
                break;
            case "touch":
                Input.SetTouch(new Touch
                {
                    position = new Vector2(Number(words[1]), Number(words[2])),
                    phase = Enum.Parse<TouchPhase>(words[3], true)
                });
                break;
            case "click":
                Click(words[1], words[2], words.Length > 3 ? new object[] { words[3] } : null);
                break;
            case "wait":
                // A wait runs exactly its own time and returns, so the quarter second added after
                // other commands is skipped.
                Host.Run(Number(words[1]));
                return;
            default:
                Console.WriteLine("unknown command: " + command);
                return;
        }
        Host.Run(0.25f);
    }

    // What a UI button does: the method on the behaviour of the active object that has it
    static void Click(string objectName, string methodName, object[] args)
    {
        GameObject target = GameObject.Find(objectName);
        // A missing or destroyed object tests false, so the loop sees no behaviours and the
        // message at the end is printed.
        foreach (MonoBehaviour behaviour in target ? target.GetComponents<MonoBehaviour>() : new MonoBehaviour[0])
        {
            // Only public methods are found; the first behaviour in component order with one of
            // this name is called, with the optional argument passed as a string.
            MethodInfo method = behaviour.GetType().GetMethod(methodName);
            if (method != null)
            {
                method.Invoke(behaviour, args);
                return;
            }
        }
        Console.WriteLine("nothing to click: " + objectName + " " + methodName);
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    public static string Status()
    {
        string status = "scene " + SceneManager.GetActiveScene().name;
        GameObject player = GameObject.Find("Player");
        if (player)
        {
            Vector3 position = player.transform.position;
            // Floor turns the centre coordinate into its cell, so a player at 3.5, 1.5 shows as
            // 3,1.
            status += string.Format(" player {0},{1} {2} fish {3} door {4}", Math.Floor(position.x), Math.Floor(position.y),
                player.GetComponent<PlayerController>().isDead ? "dead" : "alive",
                GameObject.Find("LevelController").GetComponent<LevelController>().GetFishCollected(),
                GameObject.Find("ExitDoor").GetComponent<ExitDoor>().GetLockedState() ? "locked" : "open");
        }
        else if (SceneManager.GetActiveScene().name == "MainMenuScreen")
        {
            status += string.Format(CultureInfo.InvariantCulture, " music {0:0.0} dB effects {1:0.0} dB",
                Game.theGame.GetMusicVolume(), Game.theGame.GetSfxVolume());
        }
        return status;
    }
}
