// Stand-in for the Unity engine: the host's frame loop, coroutines, triggers, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float resumeTime;
        }

        internal const BindingFlags anyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string sceneToLoad;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        // A scene load runs the builder registered for its name
        public static void RegisterScene(string sceneName, Action builder)
        {
            builders[sceneName] = builder;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Ceiling(seconds / Time.deltaTime - 0.001); i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.time = Time.frameCount * Time.deltaTime;
            Input.NextFrame();
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (!behaviour.started && Receives(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            // Each frame runs FixedUpdate exactly once and advances time by a fixed
            // Time.deltaTime, where Unity runs FixedUpdate zero or more times per frame on its own
            // fixed step.
            Broadcast("FixedUpdate");
            Triggers();
            Resume(r => r.steps.Current is WaitForFixedUpdate);
            Broadcast("Update");
            Resume(r => !(r.steps.Current is WaitForFixedUpdate) && Time.time >= r.resumeTime);
            foreach (GameObject obj in doomed)
            {
                DestroyNow(obj);
            }
            doomed.Clear();
            if (sceneToLoad != null)
            {
                LoadScene();
            }
        }

        internal static List<GameObject> Live()
        {
            return objects.Where(o => o.activeInHierarchy).ToList();
        }

        internal static void Destroy(GameObject obj)
        {
            doomed.Add(obj);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine { owner = owner, steps = steps };
            if (Step(routine))
            {
                routines.Add(routine);
            }
        }

        // Messages are found by reflection, private or public
        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, anyInstance);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Receives(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.started && Receives(behaviour))
                {
                    Send(behaviour, message);
                }
            }
        }

        static bool Step(Routine routine)
        {
            try
            {
                if (!routine.steps.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return false;
            }
            WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
            routine.resumeTime = wait == null ? 0 : Time.time + wait.seconds;
            return true;
        }

        // Routines go on while disabled and stop with their object
        static void Resume(Func<Routine, bool> ready)
        {
            foreach (Routine routine in routines.ToList())
            {
                if (!routine.owner.gameObject.activeInHierarchy || (ready(routine) && !Step(routine)))
                {
                    routines.Remove(routine);
                }
            }
        }

        // A body with a Rigidbody2D against every other box; only a new strict overlap enters
        static void Triggers()
        {
            // Any strict overlap counts, with no trigger flag checked, and only OnTriggerEnter2D
            // is sent, where Unity needs a trigger collider on one side and also sends
            // OnTriggerStay2D and OnTriggerExit2D.
            List<BoxCollider2D> boxes = Live().SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            foreach (BoxCollider2D a in boxes.Where(c => c.GetComponent<Rigidbody2D>() != null))
            {
                foreach (BoxCollider2D b in boxes)
                {
                    Vector3 gap = a.transform.position - b.transform.position;
                    if (a.gameObject != b.gameObject && Math.Abs(gap.x) < (a.size.x + b.size.x) / 2 && Math.Abs(gap.y) < (a.size.y + b.size.y) / 2)
                    {
                        now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                    }
                }
            }
            foreach ((BoxCollider2D a, BoxCollider2D b) in now.Where(pair => !touching.Contains(pair)).ToList())
            {
                SendTrigger(a.gameObject, b);
                SendTrigger(b.gameObject, a);
            }
            touching = now;
        }

        static void SendTrigger(GameObject obj, Collider2D other)
        {
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().ToList())
            {
                if (Receives(behaviour))
                {
                    Send(behaviour, "OnTriggerEnter2D", other);
                }
            }
        }

        static void DestroyNow(GameObject obj)
        {
            obj.destroyed = true;
            foreach (Component component in obj.components)
            {
                component.destroyed = true;
            }
            objects.Remove(obj);
            foreach (Transform child in obj.transform.children)
            {
                DestroyNow(child.gameObject);
            }
        }

        // Every object that is not kept goes, then the builder fills the scene
        static void LoadScene()
        {
            string sceneName = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject obj in objects.Where(o => !Root(o).kept).ToList())
            {
                DestroyNow(obj);
            }
            touching.Clear();
            SceneManager.activeScene = new Scene { name = sceneName };
            // A name with no registered builder still clears the scene and becomes the active
            // scene, where Unity refuses to load a scene that is not in the build.
            if (builders.TryGetValue(sceneName, out Action build))
            {
                build();
            }
        }

        static GameObject Root(GameObject obj)
        {
            return obj.transform.parent == null ? obj : Root(obj.transform.parent.gameObject);
        }
    }
}
