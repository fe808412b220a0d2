// Stand-in for the Unity engine, which can't be had here. It holds only the members that src/
// calls, and Engine, the engine's own side, with which a host lays a scene out and runs its frames.
// Nothing is drawn and no sound is played: sounds and logs are printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // As in the engine, a destroyed object tests false and equals null.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Gone at the end of the frame.</summary>
        public static void Destroy(Object o) => Engine.doomed.Add(o);

        /// <summary>
        /// Marks any object as kept, where Unity only keeps root objects. Here a kept child is
        /// still removed along with its parent at a load.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;

        public static T FindObjectOfType<T>() where T : Component =>
            Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// Unlike Unity, which clones the whole hierarchy and repoints references inside it at the
        /// copies, this copies only the object's own components by shallow copy, skips its
        /// children, keeps fields that point at the original's objects, and ignores the rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.SetActive(original.activeSelf);
            copy.transform.position = position;
            foreach (var c in original.components.Where(c => c is not Transform))
            {
                var k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                if (k is MonoBehaviour m) m.awoken = m.started = false;
                copy.components.Add(k);
            }
            if (copy.activeInHierarchy) foreach (var m in copy.GetComponents<MonoBehaviour>()) Engine.Wake(m);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m && Engine.awake && activeInHierarchy) Engine.Wake(m);
            return c;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (Engine.awake && was != activeInHierarchy) Engine.Activate(this, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 position;

        public Transform parent
        {
            get => _parent;
            set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        /// <summary>
        /// Returns nothing and starts the routine even on an inactive object. Unity returns a
        /// Coroutine and refuses to start one on an inactive object.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>
    /// The engine's own side: the host sets LayOut, loads a scene with SceneManager.LoadScene and
    /// runs frames of 0.02 s, each with one fixed step.
    /// </summary>
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator it;
            public int frame;
            public float until;
        }

        const float frameTime = 0.02f;
        /// <summary>Lays out scene n: creates its objects and sets their fields.</summary>
        public static Action<int> LayOut;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        internal static bool awake = true;
        internal static int pending = -1;
        static int frame;
        static float time => frame * frameTime;

        /// <summary>Ends every object, coroutine and setting, as a fresh start of the game.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) Kill(g);
            doomed.Clear();
            routines.Clear();
            frame = 0;
            pending = -1;
            PlayerPrefs.prefs = new Dictionary<string, string>();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / frameTime); i++) Frame();
        }

        /// <summary>
        /// Every frame is a fixed 0.02 s with exactly one FixedUpdate. In Unity the frame time
        /// varies and a frame may run zero or several fixed steps.
        /// </summary>
        static void Frame()
        {
            frame++;
            foreach (var m in Live()) if (!m.started && Alive(m)) { m.started = true; Send(m, "Start"); }
            foreach (var m in Live()) if (Alive(m)) Send(m, "FixedUpdate");
            foreach (var m in Live()) if (Alive(m)) Send(m, "Update");
            Resume(r => r.it.Current is WaitForSeconds ? time >= r.until : r.it.Current is not WaitForEndOfFrame && r.frame < frame);
            Resume(r => r.it.Current is WaitForEndOfFrame);
            foreach (var o in doomed.ToList()) if (o is GameObject g) Kill(g); else o.destroyed = true;
            doomed.Clear();
            if (pending >= 0) Load(pending);
        }

        static void Load(int scene)
        {
            pending = -1;
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) Kill(g);
            int first = objects.Count;
            awake = false;
            LayOut(scene);
            awake = true;
            foreach (var g in objects.Skip(first).ToList())
                if (g.activeInHierarchy) foreach (var m in g.GetComponents<MonoBehaviour>()) Wake(m);
        }

        static List<MonoBehaviour> Live() => objects.SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(Alive).ToList();
        static bool Alive(MonoBehaviour m) => m.enabled && !m.destroyed && m.gameObject.activeInHierarchy;

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken) { m.awoken = true; Send(m, "Awake"); }
            if (m.enabled && m.gameObject.activeInHierarchy) Send(m, "OnEnable");
        }

        /// <summary>
        /// Deactivating only stops the coroutines of the object and its active children; no
        /// OnDisable is sent, unlike Unity.
        /// </summary>
        internal static void Activate(GameObject g, bool on)
        {
            foreach (var m in g.GetComponents<MonoBehaviour>())
                if (on) Wake(m); else StopCoroutines(m);
            foreach (var t in g.transform.children.ToList())
                if (t.gameObject.activeSelf) Activate(t.gameObject, on);
        }

        static void Kill(GameObject g)
        {
            foreach (var t in g.transform.children.ToList()) Kill(t.gameObject);
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            routines.RemoveAll(r => r.owner.gameObject == g);
            g.transform.parent = null;
            objects.Remove(g);
        }

        // As in the engine, an exception in a message or coroutine is logged and the frame goes on.
        static void Send(MonoBehaviour m, string message)
        {
            var method = m.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try { method?.Invoke(m, null); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator it)
        {
            var r = new Routine { owner = owner, it = it };
            routines.Add(r);
            Step(r);
        }

        internal static void StopCoroutines(MonoBehaviour owner) => routines.RemoveAll(r => r.owner == owner);

        static void Resume(Func<Routine, bool> due)
        {
            foreach (var r in routines.Where(due).ToList()) if (routines.Contains(r)) Step(r);
        }

        static void Step(Routine r)
        {
            bool more = false;
            try { more = r.it.MoveNext(); }
            catch (Exception e) { Console.Error.WriteLine(e); }
            if (!more) { routines.Remove(r); return; }
            r.frame = frame;
            if (r.it.Current is WaitForSeconds w) r.until = time + w.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    /// <summary>Kept in a plain text file in the working folder, one key and value a line.</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        internal static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) =>
            Prefs.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public static string GetString(string key) => Prefs.TryGetValue(key, out var v) ? v : "";
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void Save() => File.WriteAllLines(file, Prefs.Select(p => p.Key + "\t" + p.Value));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Abs(float f) => Math.Abs(f);
        public static float Round(float f) => MathF.Round(f);
    }

    /// <summary>A named blank placeholder: there is no art here.</summary>
    public class Sprite : Object { }

    /// <summary>A named blank placeholder: there is no sound here.</summary>
    public class AudioClip : Object { }

    /// <summary>There is no sound device: what would be heard is printed.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => Debug.Log("♪ " + clip.name);
        public void PlayOneShot(AudioClip clip) => Debug.Log("♪ " + clip.name);
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name) => Debug.Log(gameObject.name + " ▶ " + name);
    }

    public class Camera : Behaviour { }
    public class ParticleSystem : Component { }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color cyan => new Color(0, 1, 1, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
        public static Color white => new Color(1, 1, 1, 1);
    }

    public record struct Vector2(float x, float y);
    public record struct Vector3(float x, float y, float z);

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public class HideInInspector : Attribute { }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is laid out afresh at the end of the frame, as in the engine.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp(value, 0f, 1f); }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Outline : Behaviour
    {
        public Color effectColor;
        public Vector2 effectDistance;
    }

    public class Scrollbar : Behaviour
    {
        public float value;
    }
}
