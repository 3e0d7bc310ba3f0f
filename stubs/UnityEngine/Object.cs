// Stand-in for the Unity engine: objects, components and the transform hierarchy. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        internal bool destroyed;

        public string name;

        public int GetInstanceID()
        {
            return id;
        }

        // A missing or destroyed object tests false
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        // Takes effect at the end of the frame
        public static void Destroy(Object obj)
        {
            // Only a GameObject can be passed here, so a component throws InvalidCastException,
            // while Unity's Destroy removes just that component.
            Host.Destroy((GameObject)obj);
        }

        /// <summary>
        /// A component argument throws here too, whereas Unity keeps that component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        public string tag = "Untagged";

        // A new object joins the scene
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        // Host hook: Awake runs at once on an active object
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy && component is MonoBehaviour behaviour)
            {
                Host.Send(behaviour, "Awake");
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        // Itself first, then its children
        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched as well, unlike Unity's default, which skips inactive
            // objects.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found != null)
                {
                    break;
                }
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        // Active objects only; "A/B" is child B of A
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            GameObject found = Host.Live().FirstOrDefault(o => o.name == path[0]);
            for (int i = 1; i < path.Length && found != null; i++)
            {
                Transform child = found.transform.Find(path[i]);
                found = child != null && child.gameObject.activeInHierarchy ? child.gameObject : null;
            }
            return found;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.Live().Where(o => o.tag == tag).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        float angle;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        // Host hook: the local position stays as it is
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // Unity's parent setter keeps the world position, but here the world position
                // shifts by the new parent's position.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        // The parent's rotation and scale are not applied
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 scale = parent == null ? new Vector3(1, 1, 1) : parent.lossyScale;
                return new Vector3(scale.x * localScale.x, scale.y * localScale.y, scale.z * localScale.z);
            }
        }

        // Only z turns, kept in 0..360
        public Vector3 eulerAngles
        {
            get { return new Vector3(0, 0, angle); }
            set { angle = (value.z % 360 + 360) % 360; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, angle); }
            set { eulerAngles = new Vector3(0, 0, value.angle); }
        }

        // A direct child, active or not
        public Transform Find(string name)
        {
            // A path such as "A/B" matches nothing here, whereas Unity's Transform.Find follows
            // it.
            return children.FirstOrDefault(c => c.gameObject.name == name && !c.gameObject.destroyed);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // The first step runs at once
        public void StartCoroutine(System.Collections.IEnumerator routine)
        {
            Host.StartCoroutine(this, routine);
        }

        public void StartCoroutine(string methodName, object value = null)
        {
            System.Reflection.MethodInfo method = GetType().GetMethod(methodName, Host.anyInstance);
            StartCoroutine((System.Collections.IEnumerator)method.Invoke(this, value == null ? null : new[] { value }));
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
