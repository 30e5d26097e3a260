// Stand-in for the rest of the Unity engine that the scripts call: maths, input, time, screen,
// log, settings, physics on box colliders, an orthographic camera and animations without curves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { R, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum LogType { Error, Log }

    public class HideInInspectorAttribute : Attribute { }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static int Clamp(int v, int min, int max) { return Math.Clamp(v, min, max); }
        public static float Clamp(float v, float min, float max) { return Math.Clamp(v, min, max); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
        public static float InverseLerp(float a, float b, float v) { return a == b ? 0f : Math.Clamp((v - a) / (b - a), 0f, 1f); }
        public static float MoveTowards(float from, float to, float step) { return Math.Abs(to - from) <= step ? to : from + Math.Sign(to - from) * step; }
        public static float Sqrt(float f) { return MathF.Sqrt(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public float sqrMagnitude { get { return x * x + y * y; } }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return $"({x:F2}, {y:F2})"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public static Vector3 operator *(float f, Vector3 a) { return a * f; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public override string ToString() { return $"({x:F2}, {y:F2}, {z:F2})"; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() { return $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})"; }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so every run draws the same numbers, unlike Unity, which seeds its
        /// generator differently at each start.
        /// </summary>
        static System.Random s_random = new System.Random(0);
        public static void InitState(int seed) { s_random = new System.Random(seed); }
        public static int Range(int min, int max) { return min >= max ? min : s_random.Next(min, max); }
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static List<Touch> touches = new List<Touch>();
        internal static bool mouseHeld, mouseWasHeld;
        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; internal set; }
        public static int touchCount { get { return touches.Count; } }

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// The button argument is ignored, so any button reads as the one mouse button the host
        /// sets, unlike Unity, which tracks each button apart.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return mouseHeld && !mouseWasHeld; }
        public static bool GetMouseButton(int button) { return mouseHeld; }

        // Keys and touches last one frame; the mouse button stays held until it is released.
        internal static void EndFrame()
        {
            keys.Clear();
            touches.Clear();
            mouseWasHeld = mouseHeld;
        }

        internal static void Reset()
        {
            EndFrame();
            mouseHeld = mouseWasHeld = false;
            mousePosition = acceleration = Vector3.zero;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
        internal static void Reset() { deltaTime = time = 0f; timeScale = 1f; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size that nothing here changes, where Unity reports the real screen's
        /// size.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        static void Write(object message, LogType type)
        {
            Console.WriteLine((type == LogType.Error ? "Error: " : "") + message);
            // The stack trace passed to listeners is always empty, where Unity can fill one in.
            Application.Raise(message + "", type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>Set once the game has asked to quit; the host ends the run then.</summary>
        public static bool quitRequested { get; private set; }
        public static void Quit() { quitRequested = true; }

        internal static void Raise(string message, LogType type) { logMessageReceived?.Invoke(message, "", type); }
        internal static void Reset() { logMessageReceived = null; quitRequested = false; }
    }

    /// <summary>Kept in memory: the device's storage is not here.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) { return s_ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { s_ints[key] = value; }
        public static void DeleteAll() { s_ints.Clear(); }
    }

    public static class LayerMask
    {
        internal static Dictionary<string, int> s_layers = new Dictionary<string, int>();
        static readonly string[] s_builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        // Unity's built-in layers, then the free layers from 8 up, one a name on first use.
        public static int NameToLayer(string layerName)
        {
            int builtIn = Array.IndexOf(s_builtIn, layerName);
            if (builtIn >= 0)
                return builtIn;
            // An unknown name gets the next free layer from 8 instead of -1, which Unity returns
            // for a name not set up in the project.
            if (!s_layers.ContainsKey(layerName))
                s_layers[layerName] = 8 + s_layers.Count;
            return s_layers[layerName];
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 min { get { return center - size * 0.5f; } }
        public Vector3 max { get { return center + size * 0.5f; } }

        public bool Intersects(Bounds o)
        {
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }

        // Slab test: the ray's entry distance into the box.
        public bool IntersectRay(Ray ray, out float distance)
        {
            float near = 0f, far = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; ++i)
            {
                if (d[i] == 0f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        near = float.PositiveInfinity;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// Rotation is ignored, so eulerAngles never turns or widens the box, unlike Unity, whose
        /// bounds enclose the rotated box.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.position + Vector3.Scale(transform.lossyScale, center), Vector3.Scale(transform.lossyScale, size)); } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            foreach (Collider c in Engine.Live<Collider>())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.IntersectRay(ray, out float d) && d <= maxDistance
                    && (hitInfo.collider == null || d < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = c, distance = d };
            return hitInfo.collider != null;
        }
    }

    /// <summary>Orthographic only, looking along +z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>
        /// The camera's enabled flag is not checked, unlike Unity, which takes the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Engine.Live<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 v) { return ViewportToWorldPoint(new Vector3(v.x / Screen.width, v.y / Screen.height, v.z)); }
        public Ray ScreenPointToRay(Vector3 v) { return new Ray(ScreenToWorldPoint(new Vector3(v.x, v.y, 0f)), new Vector3(0f, 0f, 1f)); }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>A clip without curves: its length and its events.</summary>
    public class AnimationClip : Object
    {
        public float length;
        internal List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent e) { events.Add(e); }
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        public bool enabled;
        public float length { get { return clip.length; } }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_states = new List<AnimationState>();
        public AnimationClip clip;

        public void AddClip(AnimationClip clip, string newName)
        {
            clip.name = newName;
            m_states.Add(new AnimationState { clip = clip });
        }

        public AnimationState this[string name] { get { return m_states.FirstOrDefault(s => s.clip.name == name); } }
        public bool IsPlaying(string name) { return this[name].enabled; }
        public void Play() { Play(clip.name); }

        // Playing one clip stops the others; a clip at negative speed plays from its end.
        public void Play(string name)
        {
            m_states.ForEach(s => s.enabled = false);
            AnimationState state = this[name];
            state.enabled = true;
            state.time = state.speed < 0f ? state.length : 0f;
        }

        // Events crossed this frame are sent to the object, as Unity does.
        internal void Advance(float deltaTime)
        {
            foreach (AnimationState s in m_states.Where(s => s.enabled).ToList())
            {
                float from = s.time;
                s.time = Math.Clamp(from + deltaTime * s.speed, 0f, s.length);
                foreach (AnimationEvent e in s.clip.events)
                    if (s.speed > 0f ? from < e.time && e.time <= s.time : s.time <= e.time && e.time < from)
                        gameObject.SendMessage(e.functionName);
                if (s.time == (s.speed > 0f ? s.length : 0f))
                    s.enabled = false;
            }
        }

        public IEnumerator GetEnumerator() { return m_states.GetEnumerator(); }
    }

    public class TrailRenderer : Component
    {
        public float time;
    }

    public class Texture2D : Object
    {
        /// <summary>
        /// Width and height are dropped and the texture holds no pixels, unlike Unity's.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Material : Object
    {
        Dictionary<string, Texture2D> m_textures = new Dictionary<string, Texture2D>();
        public void SetTexture(string propertyName, Texture2D value) { m_textures[propertyName] = value; }
        public Texture2D GetTexture(string propertyName) { return m_textures.GetValueOrDefault(propertyName); }
    }

    public static class RenderSettings
    {
        public static Color fogColor;
    }

    public static class Resources
    {
        /// <summary>
        /// Does nothing, where Unity unloads assets no longer referenced and returns an operation
        /// to wait on.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color;
    }
}
