// Stand-in for the Unity engine: time, input set by the host, the screen and camera, the console and the application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    // One frame is 0.02 s
    public static class Time
    {
        internal static int frameCount;

        public static float time { get; internal set; }

        public static float deltaTime
        {
            get { return 0.02f; }
        }

        public static float fixedDeltaTime
        {
            get { return deltaTime; }
        }
    }

    public enum KeyCode
    {
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    // The host sets the keys and touches of the next frame; they last that one frame
    public static class Input
    {
        static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Touch[] nextTouches = new Touch[0];

        public static Touch[] touches { get; private set; } = new Touch[0];

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        // Host hook
        public static void PressKey(KeyCode key)
        {
            nextKeys.Add(key);
        }

        // Host hook
        public static void SetTouch(Touch touch)
        {
            nextTouches = new[] { touch };
        }

        internal static void NextFrame()
        {
            keys = nextKeys;
            nextKeys = new HashSet<KeyCode>();
            touches = nextTouches;
            nextTouches = new Touch[0];
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }

    public class Camera : Behaviour
    {
        // The active camera tagged MainCamera
        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        // Orthographic, size 5 (half the height), centred on the camera
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 10f / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                centre.y + (position.y - Screen.height / 2f) * unitsPerPixel, centre.z + position.z);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        static string dataPath;

        // The working directory unless the host sets it
        public static string persistentDataPath
        {
            get { return dataPath ?? Directory.GetCurrentDirectory(); }
            set { dataPath = value; }
        }

        // Host hook: read by the host, which then ends
        public static bool quitRequested { get; private set; }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForFixedUpdate
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
