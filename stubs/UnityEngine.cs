// Stand-in for the Unity engine's object model and message loop: not Unity, just enough of it for
// the game's scripts to run as Unity would run them. The Host class at the end is the host's side,
// which Unity has no API for: it runs frames, sets the next frame's input and resets everything.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        /// <summary>
        /// Only this conversion sees a destroyed object as gone; == null still compares references,
        /// unlike Unity, which overloads == as well.
        /// </summary>
        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

        // As in Unity, the object goes at the end of the frame.
        public static void Destroy(Object o) { Engine.destroyQueue.Add(o); }

        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = Engine.Clone(source, null, map);
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    Engine.CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (Engine.Live(copy))
                Engine.Wake(copy);
            return (T)map[original];
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool prefab;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        public void SetActive(bool value)
        {
            if (value != active)
                Engine.ChangeActive(this, value);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            if (Engine.Live(this))
                Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (Component c in components.ToList())
                    received |= Engine.Send(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag is accepted, and one that no live object has gives null, unlike Unity, which
            // throws for a tag not defined in the project.
            return Engine.objects.FirstOrDefault(g => g.tag == tag && Engine.Live(g));
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (value == m_enabled)
                    return;
                m_enabled = value;
                if (awoken && gameObject.activeInHierarchy)
                    Engine.Send(this, value ? "OnEnable" : "OnDisable", null);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine, null); }
        public void StartCoroutine(string methodName, object value = null)
        {
            Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, value), methodName);
        }
        public void StopCoroutine(string methodName) { Engine.coroutines.RemoveAll(c => c.owner == this && c.name == methodName); }
        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, time = Time.time + time }); }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        Transform m_parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        // Setting the parent keeps the world position, as in Unity.
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 world = position;
                if (m_parent != null)
                    m_parent.children.Remove(this);
                m_parent = value;
                if (value != null)
                    value.children.Add(this);
                // Only the world position is kept and localScale stays as it was, where Unity also
                // adjusts scale and rotation so they stay the same in the world.
                position = world;
            }
        }

        public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

        public Vector3 position
        {
            // eulerAngles is stored but never applied, so a parent's rotation does not move its
            // children, unlike Unity.
            get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
            set
            {
                if (parent == null)
                    localPosition = value;
                else
                {
                    Vector3 s = parent.lossyScale, d = value - parent.position;
                    localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
                }
            }
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    // The engine's bookkeeping: the scene, the messages, coroutines, invokes and destroys.
    static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public string name; public IEnumerator body; public int frame; public float time; }
        internal class Invocation { public MonoBehaviour owner; public string name; public float time; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> coroutines = new List<Routine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
        internal static bool started;
        internal static int frameCount;
        static Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        static bool InPrefab(GameObject g) { return g.prefab || (g.transform.parent != null && InPrefab(g.transform.parent.gameObject)); }
        internal static bool Live(GameObject g) { return started && !g.destroyed && g.activeInHierarchy && !InPrefab(g); }
        internal static List<T> Live<T>() { return objects.Where(Live).SelectMany(g => g.components.OfType<T>()).ToList(); }

        static IEnumerable<GameObject> Tree(GameObject g)
        {
            return new[] { g }.Concat(g.transform.children.SelectMany(t => Tree(t.gameObject)));
        }

        static MethodInfo Find(Type type, string name)
        {
            if (!s_methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                s_methods[(type, name)] = found;
            }
            return found;
        }

        // Like Unity, an exception in a script is logged and the frame goes on.
        internal static object Call(Component c, string name, object value)
        {
            MethodInfo m = Find(c.GetType(), name);
            try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        internal static bool Send(Component c, string name, object value)
        {
            if (c.destroyed || Find(c.GetType(), name) == null)
                return false;
            Call(c, name, value);
            return true;
        }

        internal static void Wake(GameObject g)
        {
            foreach (Component c in g.components.ToList())
                Wake(c);
        }

        // Awake once on the first activation, even when disabled, then OnEnable when enabled.
        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake", null);
            }
            if (c is Behaviour b && b.enabled)
                Send(c, "OnEnable", null);
        }

        internal static void ChangeActive(GameObject go, bool value)
        {
            List<GameObject> wasLive = Tree(go).Where(Live).ToList();
            go.active = value;
            foreach (GameObject g in Tree(go).ToList())
            {
                if (!wasLive.Contains(g) && Live(g))
                    Wake(g);
                else if (wasLive.Contains(g) && !Live(g))
                    foreach (Behaviour b in g.components.OfType<Behaviour>().Where(b => b.enabled))
                        Send(b, "OnDisable", null);
            }
            coroutines.RemoveAll(c => !Live(c.owner.gameObject));
        }

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = parent == null ? source.transform.position : source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.eulerAngles = source.transform.eulerAngles;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform)
                Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        // Copies the fields that the inspector would hold, pointing references inside the clone at
        // their copies.
        internal static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            // Every instance field is copied, private and unserialized ones too, and lists or
            // arrays are shared with the original, where Unity's Instantiate copies only
            // serialized fields and duplicates their collections.
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out Object mapped))
                        v = mapped;
                    f.SetValue(to, v);
                }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            var r = new Routine { owner = owner, name = name, body = body };
            coroutines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more)
            {
                coroutines.Remove(r);
                return;
            }
            r.frame = frameCount;
            // Any yielded value other than WaitForSeconds, a nested coroutine included, waits just
            // one frame, unlike Unity, which waits for a nested coroutine to finish.
            r.time = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        static void CheckTriggers()
        {
            List<Collider> colliders = Live<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; ++i)
                for (int j = i + 1; j < colliders.Count; ++j)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds))
                        continue;
                    now.Add((a, b));
                    if (overlaps.Contains((a, b)))
                        continue;
                    // Only OnTriggerEnter is sent, never OnTriggerStay or OnTriggerExit, and
                    // neither collider needs a Rigidbody, unlike Unity.
                    a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                    b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
                }
            overlaps = now;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
                if (b.enabled && b.started && Live(b.gameObject))
                    Send(b, message, null);
        }

        static void Kill(Object o)
        {
            if (o.destroyed)
                return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform)
                    Kill(child.gameObject);
                foreach (Component c in g.components.ToList())
                    Kill(c);
                g.transform.parent = null;
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                if (c.awoken && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy)
                    Send(c, "OnDisable", null);
                if (c.awoken)
                    Send(c, "OnDestroy", null);
                c.gameObject.components.Remove(c);
                coroutines.RemoveAll(r => r.owner == c);
            }
            o.destroyed = true;
        }

        internal static void Frame(float seconds)
        {
            if (!started)
            {
                started = true;
                foreach (GameObject g in objects.Where(Live).ToList())
                    Wake(g);
            }
            ++frameCount;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            CheckTriggers();
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
                if (b.enabled && !b.started && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start", null);
                }
            Broadcast("Update");
            foreach (Routine r in coroutines.ToList())
                if (coroutines.Contains(r) && frameCount > r.frame && Time.time >= r.time)
                    Step(r);
            foreach (Invocation i in invokes.Where(i => Time.time >= i.time).ToList())
            {
                invokes.Remove(i);
                if (i.owner)
                    Call(i.owner, i.name, null);
            }
            foreach (Animation a in Live<Animation>())
                if (a.enabled)
                    a.Advance(Time.deltaTime);
            Broadcast("LateUpdate");
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                Kill(o);
            }
            Input.EndFrame();
        }

        internal static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            overlaps.Clear();
            started = false;
            frameCount = 0;
        }
    }

    /// <summary>The host's side: what the player's device and the engine's loop do.</summary>
    public static class Host
    {
        /// <summary>Runs one frame in Unity's order: triggers, Start, Update, coroutines and Invoke,
        /// animations, LateUpdate, destroys. The first frame wakes the scene.</summary>
        public static void Frame(float seconds) { Engine.Frame(seconds); }

        /// <summary>Keeps a built object out of the scene, as a prefab asset.</summary>
        public static void Prefab(GameObject go) { go.prefab = true; }

        public static void Key(KeyCode key) { Input.keys.Add(key); }
        public static void Touch(TouchPhase phase, float x, float y) { Input.touches.Add(new Touch { phase = phase, position = new Vector2(x, y) }); }
        public static void Mouse(bool held, float x, float y)
        {
            Input.mouseHeld = held;
            Input.mousePosition = new Vector3(x, y, 0f);
        }
        public static void Tilt(float x) { Input.acceleration = new Vector3(x, 0f, 0f); }

        /// <summary>Empties the scene and brings time, input, settings and the log back to the start.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Input.Reset();
            Time.Reset();
            PlayerPrefs.DeleteAll();
            Application.Reset();
            LayerMask.s_layers.Clear();
            AudioListener.volume = 1f;
            Random.InitState(0);
        }
    }
}
