// Stand-in for Unity's engine (not Unity's code): the frame loop, coroutines, scene loading, time and input.
// The host (examples/Play, the tests) registers a builder for each scene, starts one and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public double until;
            public int frame;
        }

        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string scene { get; private set; }
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static double time, levelLoadTime;
        internal static float deltaTime, timeScale = 1f;
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();
        internal static string pendingScene;
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<(GameObject obj, double due)> doomed = new List<(GameObject, double)>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static bool building;
        private static int frame;

        // The live objects: in the scene, not destroyed, active.
        public static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy);

        internal static IEnumerable<T> Live<T>() => Live().SelectMany(g => g.components).OfType<T>();

        // Takes an object and its children out of the scene: it is only copied.
        public static GameObject Prefab(GameObject root)
        {
            foreach (GameObject g in Tree(root))
            {
                g.prefab = true;
                objects.Remove(g);
            }
            return root;
        }

        // Starts the engine afresh with this scene.
        public static void Start(string sceneName)
        {
            objects.ToList().ForEach(Remove);
            routines.Clear();
            doomed.Clear();
            SceneManager.sceneLoaded = null;
            Application.quitting = null;
            time = levelLoadTime = 0;
            timeScale = 1f;
            frame = 0;
            held.Clear();
            Load(sceneName);
        }

        // One frame of 1/60 s with these keys held.
        public static void Frame(params KeyCode[] keys)
        {
            previous = held;
            held = new HashSet<KeyCode>(keys);
            frame++;
            // Every frame lasts exactly timeScale / 60 s here, whatever real time it takes, unlike
            // Unity, where Time.deltaTime follows the actual frame time.
            deltaTime = timeScale / 60f;
            time += deltaTime;
            Physics();
            List<MonoBehaviour> behaviours = Live<MonoBehaviour>().ToList();
            StartNew(behaviours);
            foreach (MonoBehaviour b in behaviours.Where(Alive))
            {
                b.Send("Update");
            }
            foreach (Routine r in routines.ToList())
            {
                // A coroutine whose owner is inactive is only paused here and resumes once the
                // object is active again, unlike Unity, where deactivating the GameObject stops
                // its coroutines.
                if (r.stack.Count > 0 && r.frame != frame && Alive(r.owner) && time >= r.until)
                {
                    r.frame = frame;
                    Step(r);
                }
            }
            routines.RemoveAll(r => r.stack.Count == 0 || r.owner.destroyed);
            var due = doomed.Where(d => d.due <= time).ToList();
            doomed.RemoveAll(due.Contains);
            due.ForEach(d => Remove(d.obj));
            if (pendingScene != null)
            {
                Load(pendingScene);
            }
        }

        private static void StartNew(List<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && Alive(b)))
            {
                b.started = true;
                b.Send("Start");
            }
        }

        private static bool Alive(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

        private static IEnumerable<GameObject> Tree(GameObject g) => g.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(g);

        // Builds the scene in place of the old one; its objects wake, sceneLoaded is raised, then they start.
        private static void Load(string sceneName)
        {
            pendingScene = null;
            objects.Where(g => !g.kept && g.transform.parent == null).ToList().ForEach(Remove);
            touching.Clear();
            levelLoadTime = time;
            scene = sceneName;
            building = true;
            scenes[sceneName]();
            building = false;
            objects.ToList().ForEach(Wake);
            SceneManager.sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
            StartNew(Live<MonoBehaviour>().ToList());
        }

        // Awake for each behaviour of a live object that has not had it.
        internal static void Wake(GameObject root)
        {
            if (building || root.prefab || root.destroyed || !root.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in Tree(root).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
            }
        }

        // A copy of the object and its children; fields that are public or [SerializeField] are copied,
        // and a reference into the copied tree points at the copy.
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = Clone(original, map);
            root.name = original.name + "(Clone)";
            root.transform.parent = parent;
            foreach (Component c in map.Keys.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                        {
                            object value = f.GetValue(c);
                            f.SetValue(map[c], value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                        }
                    }
                }
            }
            return root;
        }

        private static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            for (int i = 0; i < original.components.Count; i++)
            {
                var component = (Component)Activator.CreateInstance(original.components[i].GetType());
                component.gameObject = copy;
                if (i == 0)
                {
                    copy.components[0] = component;
                }
                else
                {
                    copy.components.Add(component);
                }
                map[original.components[i]] = component;
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }

        internal static void Destroy(GameObject obj, float t) => doomed.Add((obj, time + t));

        private static void Remove(GameObject root)
        {
            foreach (GameObject g in Tree(root).ToList())
            {
                foreach (Component c in g.components.Where(c => !c.destroyed))
                {
                    if (c is MonoBehaviour b && b.awoken)
                    {
                        b.Send("OnDestroy");
                    }
                    c.destroyed = true;
                }
                g.destroyed = true;
                objects.Remove(g);
            }
            root.transform.parent = null;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner, frame = frame };
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
        }

        internal static void StopCoroutines(MonoBehaviour owner) => routines.Where(r => r.owner == owner).ToList().ForEach(r => r.stack.Clear());

        // Runs to the next yield: null waits a frame, WaitForSeconds that much time, an IEnumerator runs nested.
        private static void Step(Routine r)
        {
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                if (!top.MoveNext())
                {
                    r.stack.Pop();
                }
                else if (top.Current is IEnumerator nested)
                {
                    r.stack.Push(nested);
                }
                else
                {
                    r.until = top.Current is WaitForSeconds w ? time + w.seconds : 0;
                    return;
                }
            }
        }

        // Rigidbodies move; OnTriggerEnter2D goes to both sides of each pair of colliders that starts to overlap.
        private static void Physics()
        {
            foreach (Rigidbody2D body in Live<Rigidbody2D>().ToList())
            {
                body.transform.position += (Vector3)(body.velocity * deltaTime);
            }
            List<Collider2D> colliders = Live<Collider2D>().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    // Any two overlapping colliders on different objects trigger here, with no
                    // check for a Rigidbody2D or isTrigger, unlike Unity, where the message needs
                    // a trigger collider and a Rigidbody2D on one side.
                    if (colliders[i].gameObject != colliders[j].gameObject && colliders[i].Overlaps(colliders[j]))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in now.Where(p => !touching.Contains(p)))
            {
                Trigger(a, b);
                Trigger(b, a);
            }
            touching = now;
        }

        private static void Trigger(Collider2D self, Collider2D other)
        {
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                b.Send("OnTriggerEnter2D", other);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime => Engine.deltaTime;
        public static float time => (float)Engine.time;
        public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelLoadTime);
        public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = value; }
    }

    /// <summary>
    /// Only nine keys exist here, numbered from 0, unlike Unity's KeyCode, which has many more keys
    /// with other values.
    /// </summary>
    public enum KeyCode
    {
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        LeftShift,
        RightShift,
        Z,
        X,
        Escape
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Engine.held.Contains(key) && !Engine.previous.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static Action quitting;
        /// <summary>
        /// Quit only raises quitting here and the process keeps running, unlike a built Unity
        /// player, which then exits.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }
}
