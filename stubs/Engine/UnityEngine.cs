// Stand-in for the Unity engine (UnityEngine): objects, components, the player loop, coroutines,
// PlayerPrefs, WWW, Application, Resources and audio, as plain as the client's scripts need them.
// Not Unity: a host program (the example or a test) builds the scene and runs the frames through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

[assembly: InternalsVisibleTo("Tests")]
[assembly: InternalsVisibleTo("Example")]

namespace UnityEngine
{
    public class Object
    {
        string m_strName = "";
        internal bool m_bDestroyed;

        public virtual string name { get { return m_strName; } set { m_strName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool bNullA = a is null || a.m_bDestroyed, bNullB = b is null || b.m_bDestroyed;
            return bNullA || bNullB ? bNullA && bNullB : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object a) { return !(a is null) && !a.m_bDestroyed; }
        public override bool Equals(object o) { return o is Object b && this == b; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Destroys at once, so the object tests as null and OnDestroy has run before this returns;
        /// Unity delays destruction to the end of the frame.
        /// </summary>
        public static void Destroy(Object a_obj)
        {
            if (!a_obj) return;
            if (a_obj is GameObject go) go.DestroyTree();
            else if (a_obj is Component c) { c.gameObject.m_listComp.Remove(c); c.Kill(); }
            else a_obj.m_bDestroyed = true;
        }

        public static void DontDestroyOnLoad(Object a_obj)
        {
            GameObject go = a_obj as GameObject ?? (a_obj as Component)?.gameObject;
            if (go != null) go.m_bKeep = true;
        }

        /// <summary>
        /// Searches inactive objects too, unlike Unity's FindObjectOfType, which skips components
        /// on inactive GameObjects.
        /// </summary>
        public static Object FindObjectOfType(Type a_type)
        {
            return Host.All().SelectMany(go => go.m_listComp).FirstOrDefault(c => a_type.IsInstanceOfType(c));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_listComp = new List<Component>();
        internal bool m_bKeep, m_bActive = true;
        public Transform transform { get; }

        public GameObject(string a_strName) : this(a_strName, true) { }

        internal GameObject(string a_strName, bool a_bInWorld)
        {
            name = a_strName;
            transform = new Transform { m_obj = this };
            if (a_bInWorld) Host.s_listRoot.Add(this);
        }

        public bool activeSelf { get { return m_bActive; } }
        public bool activeInHierarchy { get { return m_bActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Only sets the flag and calls no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public void SetActive(bool a_bActive) { m_bActive = a_bActive; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type a_type)
        {
            Component c = (Component)Activator.CreateInstance(a_type, true);
            c.m_obj = this;
            m_listComp.Add(c);
            // Awake runs at once, or after loading when inside LoadScene, even on an inactive
            // GameObject; Unity waits until the object is first active.
            if (Host.s_listAwake != null) Host.s_listAwake.Add(c);
            else Host.Call(c, "Awake");
            return c;
        }

        public T GetComponent<T>() where T : class { return m_listComp.OfType<T>().FirstOrDefault(); }
        internal IEnumerable<Component> Components { get { return m_listComp.ToList(); } }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.m_listChild.ToList()) child.gameObject.DestroyTree();
            foreach (Component c in m_listComp.ToList()) c.Kill();
            if (transform.parent != null) transform.parent.m_listChild.Remove(transform);
            Host.s_listRoot.Remove(this);
            m_bDestroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject m_obj;
        public GameObject gameObject { get { return m_obj; } }
        public Transform transform { get { return m_obj.transform; } }
        public override string name { get { return m_obj.name; } set { m_obj.name = value; } }
        public T GetComponent<T>() where T : class { return m_obj.GetComponent<T>(); }

        internal void Kill()
        {
            if (m_bDestroyed) return;
            Host.Call(this, "OnDestroy");
            m_bDestroyed = true;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> m_listChild = new List<Transform>();
        Transform m_parent;
        public Vector3 localPosition;

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (m_parent != null) m_parent.m_listChild.Remove(this); else Host.s_listRoot.Remove(gameObject);
                m_parent = value;
                if (value != null) value.m_listChild.Add(this); else Host.s_listRoot.Add(gameObject);
            }
        }
        public int childCount { get { return m_listChild.Count; } }
        public Transform GetChild(int a_iIndex) { return m_listChild[a_iIndex]; }
        internal void Sort(Comparison<Transform> a_cmp) { m_listChild.Sort(a_cmp); }
    }

    public class Coroutine
    {
        internal IEnumerator m_e;
        internal object m_wait;
        internal bool m_bDone;

        internal bool Step()
        {
            // Only a WWW or another Coroutine holds a coroutine back, and any other yielded value
            // resumes it on the next frame. In Unity, yield instructions such as WaitForSeconds
            // hold it for their time.
            if (m_bDone || m_wait is WWW w && !w.isDone || m_wait is Coroutine c && !c.m_bDone) return m_bDone;
            m_bDone = !m_e.MoveNext();
            m_wait = m_bDone ? null : m_e.Current;
            return m_bDone;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_bStarted;
        internal List<Coroutine> m_listCo = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator a_e)
        {
            Coroutine co = new Coroutine { m_e = a_e };
            m_listCo.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string a_strMethod)
        {
            MethodInfo mi = Host.Method(GetType(), a_strMethod, 0);
            return StartCoroutine((IEnumerator)mi.Invoke(this, null));
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_listCo) co.m_bDone = true;
            m_listCo.Clear();
        }

        internal void RunCoroutines()
        {
            foreach (Coroutine co in m_listCo.ToList())
            {
                try { co.Step(); }
                catch (Exception e) { co.m_bDone = true; Debug.LogError(e); }
            }
            m_listCo.RemoveAll(co => co.m_bDone);
        }
    }

    /// <summary>The host's side of the engine: the scene, the frames, and what a player's click reaches.</summary>
    public static class Host
    {
        internal static readonly List<GameObject> s_listRoot = new List<GameObject>();
        internal static List<Component> s_listAwake;
        static readonly Stopwatch s_watch = Stopwatch.StartNew();
        static double s_dLast = -1, s_dSkip;

        public static Action<string> SceneBuilder;
        public static bool QuitRequested;

        /// <summary>Builds a scene as Unity loads one: every component's fields set first, then each Awake in order.</summary>
        public static void LoadScene(string a_strScene)
        {
            s_listAwake = new List<Component>();
            SceneBuilder(a_strScene);
            List<Component> list = s_listAwake;
            s_listAwake = null;
            foreach (Component c in list) Call(c, "Awake");
        }

        /// <summary>Moves the clock on: the next frame's Time.deltaTime is that much longer.</summary>
        public static void Skip(float a_fSeconds) { s_dSkip += a_fSeconds; }

        public static void Frame()
        {
            double dNow = s_watch.Elapsed.TotalSeconds;
            Time.deltaTime = (float)(s_dLast < 0 ? 0 : dNow - s_dLast + s_dSkip);
            s_dLast = dNow;
            s_dSkip = 0;
            List<MonoBehaviour> list = All().Where(go => go.activeInHierarchy).SelectMany(go => go.Components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour c in list.Where(c => !c.m_bStarted)) { c.m_bStarted = true; Call(c, "Start"); }
            // FixedUpdate runs exactly once per frame here, while Unity runs it zero or more times
            // per frame on a fixed timestep.
            foreach (MonoBehaviour c in list) Call(c, "FixedUpdate");
            foreach (MonoBehaviour c in list) Call(c, "Update");
            foreach (MonoBehaviour c in list.Where(c => !c.m_bDestroyed)) c.RunCoroutines();
        }

        /// <summary>Runs frames at the target frame rate for that long, or until the application quits.</summary>
        public static void Run(float a_fSeconds)
        {
            Stopwatch w = Stopwatch.StartNew();
            while (w.Elapsed.TotalSeconds < a_fSeconds && !QuitRequested)
            {
                Frame();
                Thread.Sleep(1000 / Math.Max(Application.targetFrameRate, 1));
            }
        }

        public static IEnumerable<GameObject> All()
        {
            Stack<Transform> stack = new Stack<Transform>(s_listRoot.Select(go => go.transform).Reverse());
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.childCount - 1; i >= 0; --i) stack.Push(t.GetChild(i));
            }
        }

        public static string PathOf(GameObject a_obj)
        {
            Transform p = a_obj.transform.parent;
            return p == null ? a_obj.name : PathOf(p.gameObject) + "/" + a_obj.name;
        }

        public static GameObject Find(string a_strPath)
        {
            return All().FirstOrDefault(go => PathOf(go) == a_strPath);
        }

        /// <summary>Destroys the whole scene, kept objects too.</summary>
        public static void Clear()
        {
            foreach (GameObject go in s_listRoot.ToList()) go.DestroyTree();
            QuitRequested = false;
        }

        internal static MethodInfo Method(Type a_type, string a_strName, int a_iArgs)
        {
            for (Type t = a_type; t != null; t = t.BaseType)
            {
                MethodInfo mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == a_strName && m.GetParameters().Length == a_iArgs);
                if (mi != null) return mi;
            }
            return null;
        }

        /// <summary>Calls a message method, as Unity does: a missing one is skipped, an exception is logged and play goes on.</summary>
        public static bool Call(Component a_c, string a_strMethod, params object[] a_args)
        {
            MethodInfo mi = Method(a_c.GetType(), a_strMethod, a_args.Length);
            if (mi == null) return false;
            try { mi.Invoke(a_c, mi.GetParameters().Select((p, i) => Convert(a_args[i], p.ParameterType)).ToArray()); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
            return true;
        }

        static object Convert(object a_arg, Type a_type)
        {
            if (!(a_arg is string s) || a_type == typeof(string)) return a_arg;
            return a_type.IsEnum ? Enum.Parse(a_type, s) : System.Convert.ChangeType(s, a_type);
        }
    }

    public static class Time { public static float deltaTime; }

    public static class Debug
    {
        public static void Log(object a_msg) { Console.WriteLine(a_msg); }
        public static void LogError(object a_msg) { Console.WriteLine("[Error] " + a_msg); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float a_x, float a_y) { x = a_x; y = a_y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float a_x, float a_y, float a_z) { x = a_x; y = a_y; z = a_z; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
    }

    public static class Random
    {
        static readonly System.Random s_rand = new System.Random();
        public static int Range(int a, int b) { return a == b ? a : s_rand.Next(Math.Min(a, b), Math.Max(a, b)); }
    }

    /// <summary>Kept in memory, and in the file that the host names (a line a key: key, tab, value).</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> s_dic = new Dictionary<string, string>();
        static string s_strFile;

        public static void Load(string a_strFile)
        {
            s_strFile = a_strFile;
            s_dic.Clear();
            if (File.Exists(a_strFile))
                foreach (string[] kv in File.ReadAllLines(a_strFile).Select(l => l.Split('\t', 2)).Where(kv => kv.Length == 2))
                    s_dic[kv[0]] = kv[1];
        }

        /// <summary>
        /// Values are kept as text, so GetInt reads a key set by SetString whenever the text parses
        /// as an integer. Unity keeps int and string entries apart.
        /// </summary>
        public static int GetInt(string a_strKey, int a_iDefault = 0) { return s_dic.TryGetValue(a_strKey, out string v) && int.TryParse(v, out int i) ? i : a_iDefault; }
        public static string GetString(string a_strKey, string a_strDefault = "") { return s_dic.TryGetValue(a_strKey, out string v) ? v : a_strDefault; }
        public static void SetInt(string a_strKey, int a_iValue) { SetString(a_strKey, a_iValue.ToString()); }

        public static void SetString(string a_strKey, string a_strValue)
        {
            s_dic[a_strKey] = a_strValue;
            // Each set rewrites the whole file immediately, while Unity writes PlayerPrefs to disk
            // on Save or on quit.
            if (s_strFile != null) File.WriteAllLines(s_strFile, s_dic.Select(kv => kv.Key + "\t" + kv.Value));
        }
    }

    /// <summary>A real HTTP GET.</summary>
    public class WWW
    {
        static readonly HttpClient s_http = new HttpClient();
        volatile bool m_bDone;
        public string text = "";
        public string error;
        public bool isDone { get { return m_bDone; } }

        public WWW(string a_strUrl)
        {
            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage res = await s_http.GetAsync(a_strUrl);
                    text = await res.Content.ReadAsStringAsync();
                    if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
                }
                catch (Exception e) { error = e.Message; }
                m_bDone = true;
            });
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate = 60;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void OpenURL(string a_strUrl) { Console.WriteLine("[OpenURL] " + a_strUrl); }
        public static void Quit() { Console.WriteLine("[Quit]"); Host.QuitRequested = true; }

        public static void LoadLevel(string a_strScene)
        {
            // Unloads and builds the new scene immediately, inside the caller's frame; Unity's
            // LoadLevel finishes the switch on the next frame.
            foreach (GameObject go in Host.s_listRoot.Where(go => !go.m_bKeep).ToList()) go.DestroyTree();
            Host.LoadScene(a_strScene);
        }
    }

    public static class Screen { public static int sleepTimeout; }

    /// <summary>Reads Resources/X.prefab beside the program: first line the root ("name Component…"), then a line a child.</summary>
    public static class Resources
    {
        public static Object Load(string a_strPath)
        {
            string strFile = Path.Combine(AppContext.BaseDirectory, "Resources", a_strPath + ".prefab");
            if (!File.Exists(strFile)) return null;
            GameObject root = null;
            foreach (string[] words in File.ReadAllLines(strFile).Where(l => l.Trim() != "").Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                GameObject go = new GameObject(words[0], false);
                if (root == null) root = go; else go.transform.parent = root.transform;
                foreach (string strType in words.Skip(1)) go.AddComponent(TypeOf(strType));
            }
            return root;
        }

        internal static Type TypeOf(string a_strName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(a_strName)).First(t => t != null);
        }

        /// <summary>A copy of a prefab's objects and components, in the world.</summary>
        internal static GameObject Clone(GameObject a_prefab)
        {
            GameObject go = new GameObject(a_prefab.name);
            // Copies component types but not their field values, so each Awake sees default
            // fields; Unity's Instantiate copies the prefab's field values.
            foreach (Component c in a_prefab.Components) go.AddComponent(c.GetType());
            foreach (Transform t in a_prefab.transform.m_listChild) Clone(t.gameObject).transform.parent = go.transform;
            return go;
        }
    }

    public class Texture2D : Object { }
    public class AudioListener : MonoBehaviour { }

    public class AudioClip : Object
    {
        public AudioClip(string a_strName) { name = a_strName; }
    }

    /// <summary>The speaker's stand-in: keeps its state and prints what it plays.</summary>
    public class AudioSource : MonoBehaviour
    {
        public AudioClip clip;
        /// <summary>
        /// playOnAwake is never acted on, so nothing plays until Play is called; Unity plays the
        /// clip on awake when this is set.
        /// </summary>
        public bool loop, playOnAwake = true, isPlaying;
        public float volume = 1f;

        string ClipName(AudioClip a_clip) { return a_clip == null ? "(no clip)" : a_clip.name; }
        public void Play() { isPlaying = true; Console.WriteLine("[Audio] Play " + ClipName(clip)); }
        public void Stop() { isPlaying = false; Console.WriteLine("[Audio] Stop " + ClipName(clip)); }
        public void PlayOneShot(AudioClip a_clip) { Console.WriteLine("[Audio] PlayOneShot " + ClipName(a_clip)); }
    }
}
