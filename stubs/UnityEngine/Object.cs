// Stand-in for Unity's engine (not Unity's code): objects, components and behaviours, only as the game's scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Copy(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Engine.Copy(original, parent);
            Engine.Wake(copy);
            return copy;
        }

        // Destroying nothing does nothing.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj != null)
            {
                // Only a GameObject can be destroyed here, and a component fails the cast, unlike
                // Unity, which removes just that component.
                Engine.Destroy((GameObject)obj, t);
            }
        }

        public static T FindObjectOfType<T>() where T : class => Engine.Live<T>().FirstOrDefault();

        /// <summary>
        /// A component passed here fails the cast, unlike Unity, which applies this to the
        /// component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, prefab;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        // Adding a RectTransform replaces the Transform, as in Unity (add it before any child).
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            if (component is Transform t)
            {
                t.parent = transform.parent;
                transform.parent = null;
                components[0] = t;
            }
            else
            {
                components.Add(component);
            }
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Where(c => c.gameObject.activeInHierarchy).Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public void SetActive(bool value)
        {
            // Activating sends only Awake here, and no OnEnable or OnDisable, unlike Unity.
            activeSelf = value;
            Engine.Wake(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Only parent positions add up here, and a parent's rotation does not turn the child's
            // offset, unlike Unity.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        // Set: turned about z to face the direction, as a 2D game does.
        public Vector3 right
        {
            get => rotation * Vector3.right;
            set => rotation = Quaternion.Euler(0f, 0f, MathF.Atan2(value.y, value.x) * 180f / MathF.PI);
        }

        public Vector3 up => rotation * Vector3.up;
    }

    public class MonoBehaviour : Component
    {
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        // Unity's messages are found by name, private ones included.
        internal void Send(string message, params object[] args)
        {
            if (!messages.TryGetValue((GetType(), message), out MethodInfo method))
            {
                method = messages[(GetType(), message)] = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
