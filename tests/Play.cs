using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game through the example's scenes and commands
static class Play
{
    // Before any test runs
    [ModuleInitializer]
    internal static void Boot()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Scenes.Boot();
    }

    public static string SavePath
    {
        get { return Application.persistentDataPath + "/SaveData.save"; }
    }

    // Loads a scene and runs its first frames
    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Run(0.04f);
    }

    // Runs example commands and returns what they printed
    public static string Do(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string command in commands)
            {
                Program.Run(command);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static TileController Tiles
    {
        get { return Get<TileController>("TileController"); }
    }

    public static Vector3Int PlayerCell
    {
        get { return Tiles.GetTileFromWorldState(GameObject.Find("Player").transform.position); }
    }

    public static Vector3Int Cell(int x, int y)
    {
        return new Vector3Int(x, y, 0);
    }

    // Calls a message that only the engine calls
    public static void Message(object target, string name)
    {
        target.GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(target, null);
    }
}
