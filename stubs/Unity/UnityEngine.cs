// Stand-in for the Unity engine (UnityEngine): the members that the game's scripts call, and the
// engine's part. AddComponent wires the serialized fields as a scene would, then calls Awake and
// OnEnable; SetActive calls OnEnable/OnDisable; Frames.Play plays the frames. The console is the
// screen: SetActive prints "<name> on|off" when the state changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Unity destroys at the end of the frame and accepts components, while this stub removes
        /// the object at once. A component makes the cast throw, and children stay registered.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var go = (GameObject)obj;
            go.transform.SetParent(null);
            GameObject.all.Remove(go);
            Frames.starts.RemoveAll(b => b.gameObject == go);
            Frames.routines.RemoveAll(r => r.owner.gameObject == go);
        }

        // No other scene is loaded here, so every object outlives scene loads already.
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>
        /// This includes components on inactive objects, unlike Unity, which skips them by default.
        /// </summary>
        public static T[] FindObjectsOfType<T>() => GameObject.all.SelectMany(g => g.behaviours).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            all.Add(this);
        }

        /// <summary>
        /// This matches inactive objects too and returns the last one created, whereas Unity finds
        /// only active ones.
        /// </summary>
        public static GameObject Find(string name) => all.FindLast(g => g.name == name);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var behaviour = (MonoBehaviour)Activator.CreateInstance(type, true);
            behaviour.gameObject = this;
            behaviours.Add(behaviour);
            // As a scene would: each serialized object field left empty gets a hidden object of its own.
            for (var t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.GetValue(behaviour) != null
                        || f.FieldType != typeof(GameObject) && !f.FieldType.IsSubclassOf(typeof(Component)))
                        continue;
                    var child = new GameObject(name + "/" + f.Name) { activeSelf = false };
                    f.SetValue(behaviour, f.FieldType == typeof(GameObject) ? child : child.AddComponent(f.FieldType));
                }
            Frames.starts.Add(behaviour);
            // Awake runs here even on an inactive object, whereas Unity waits until the object is
            // first activated.
            behaviour.Call("Awake");
            if (activeSelf)
                behaviour.Call("OnEnable");
            return behaviour;
        }

        /// <summary>
        /// This searches only added behaviours, so a Transform is never found, unlike in Unity.
        /// </summary>
        public T GetComponent<T>() => behaviours.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only this object changes: its children keep their state and get no OnEnable or
        /// OnDisable, unlike Unity's hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            Console.WriteLine(name + (value ? " on" : " off"));
            foreach (var behaviour in behaviours.ToList())
                behaviour.Call(value ? "OnEnable" : "OnDisable");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parent;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Frames.Start(this, routine);

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Call(methodName));

        internal object Call(string method) => GetType()
            .GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
            ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    /// <summary>
    /// The engine's frame loop, the stand-in's own. Play runs the pending Start calls, then steps each
    /// coroutine whose wait is over, until none runs or the time limit passes. Played time skips ahead
    /// to the next WaitForSeconds when nothing else waits, and follows the clock while a WWW loads.
    /// </summary>
    public static class Frames
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float until; }

        internal static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
        internal static readonly List<Routine> routines = new List<Routine>();
        public static float time;

        internal static void Start(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Step(routine))
                routines.Add(routine);
        }

        static bool Step(Routine routine)
        {
            if (!routine.body.MoveNext())
                return false;
            routine.until = routine.body.Current is WaitForSeconds wait ? time + wait.seconds : 0;
            return true;
        }

        static bool Ready(Routine routine) => routine.until <= time &&
            !(routine.body.Current is WWW www && !www.isDone) && !(routine.body.Current is AsyncOperation op && !op.isDone);

        public static void Play(float seconds = 10)
        {
            var end = time + seconds;
            while (time < end && starts.Count + routines.Count > 0)
            {
                var started = starts.ToList();
                starts.Clear();
                started.ForEach(b => b.Call("Start"));
                var ready = routines.Where(Ready).ToList();
                ready.ForEach(r => { if (!Step(r)) routines.Remove(r); });
                if (ready.Count > 0 || routines.Count == 0)
                    time += 0.001f;
                else if (routines.Any(r => r.until <= time))
                {
                    Thread.Sleep(1);
                    time += 0.001f;
                }
                else
                    time = routines.Min(r => r.until);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        // A file under Resources/ beside the program, by its name without extension.
        public static Object Load(string path)
        {
            var file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<HttpResponseMessage> response;

        public WWW(string url) { response = client.GetAsync(url); }

        public WWW(string url, WWWForm form)
        {
            response = client.PostAsync(url, new StringContent(form.data, Encoding.UTF8, "application/x-www-form-urlencoded"));
        }

        public bool isDone => response.IsCompleted;

        public string error => !isDone ? null
            : response.IsFaulted ? response.Exception.GetBaseException().Message
            : response.Result.IsSuccessStatusCode ? null : (int)response.Result.StatusCode + " " + response.Result.ReasonPhrase;

        public string text => isDone && error == null ? response.Result.Content.ReadAsStringAsync().Result : "";

        public void Dispose()
        {
            if (response.IsCompletedSuccessfully)
                response.Result.Dispose();
        }
    }

    public class WWWForm
    {
        readonly List<string> fields = new List<string>();
        internal string data => string.Join("&", fields);

        public void AddField(string fieldName, string value) => fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value));

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Prefs are kept only in memory for this run, whereas Unity writes them to disk.
        /// </summary>
        static readonly Dictionary<string, string> prefs = new Dictionary<string, string>();
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static string GetString(string key) => prefs.TryGetValue(key, out var value) ? value : "";
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteKey(string key) => prefs.Remove(key);
    }

    public enum UserAuthorization { Microphone }

    public static class Application
    {
        static readonly HashSet<UserAuthorization> granted = new HashSet<UserAuthorization>();

        public static bool HasUserAuthorization(UserAuthorization mode) => granted.Contains(mode);

        // The device grants each request at once.
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            granted.Add(mode);
            return new AsyncOperation { isDone = true };
        }

        /// <summary>
        /// This only logs the name and ignores args, whereas Unity calls the page's script
        /// function.
        /// </summary>
        public static void ExternalCall(string functionName, params object[] args) => Debug.Log("ExternalCall " + functionName);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Random
    {
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    }
}
