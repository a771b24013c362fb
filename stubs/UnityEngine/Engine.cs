// Stand-in for the Unity engine: the player loop, coroutines, scenes, resources, input and logging.
// A plain replacement that lets the scripts in src/ run; Host is its own class, through which a
// host program registers scenes, loads one and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Host
    {
        private static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        private static List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> routines = new List<Coroutine>();
        private static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<WWW> downloads = new List<WWW>();
        private static AsyncOperation pendingLoad;
        private static int pendingLoadIndex = -1, pendingLevel = -1;
        private static bool building;
        private static long order;

        public static float time { get; private set; }

        /// <summary>Forgets every scene, object and routine, as a fresh start of the player.</summary>
        public static void Reset()
        {
            scenes.Clear();
            Unload();
            time = 0;
            pendingLevel = pendingLoadIndex = -1;
            pendingLoad = null;
            Application.targetFrameRate = -1;
            Input.mousePosition = Vector3.zero;
            Input.touching = false;
            downloads.Clear();
        }

        /// <summary>Registers a scene of the build list: build creates its objects.</summary>
        public static void AddScene(int index, string name, Action build) => scenes[index] = (name, build);

        public static string PersistentDataPath { set => Application.persistentDataPath = value; }

        public static IEnumerable<Component> Components(GameObject go) => go.Components;

        public static IEnumerable<GameObject> Roots => objects.Where(g => g.transform.parent == null && g.inScene).ToList();

        /// <summary>Keeps an object out of the scene, as a prefab asset: no messages, not found.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.inScene = false;
            return go;
        }

        /// <summary>A download counts until the frame after it is done, when its script has taken it.</summary>
        public static bool DownloadsPending => downloads.Count > 0;

        /// <summary>Waits in real time, up to timeout, until every download is done.</summary>
        public static void WaitForDownloads(TimeSpan timeout) =>
            System.Threading.Tasks.Task.WaitAll(downloads.Select(w => w.download).ToArray(), timeout);

        public static void Touch(Vector2 position)
        {
            Input.mousePosition = position;
            Input.touching = true;
        }

        public static void Release() => Input.touching = false;

        /// <summary>Replaces the scene now, as the player does with the first scene.</summary>
        public static void LoadScene(int index)
        {
            Unload();
            building = true;
            try { scenes[index].build(); }
            finally { building = false; }
            foreach (GameObject root in Roots) Activated(root);
        }

        internal static void LoadSceneAsync(string name, AsyncOperation op)
        {
            pendingLoadIndex = scenes.First(s => s.Value.name == name).Key;
            pendingLoad = op;
        }

        internal static void LoadLevel(int index) => pendingLevel = index;

        private static void Unload()
        {
            foreach (GameObject root in Roots) Deactivating(root);
            foreach (GameObject g in objects) g.destroyed = true;
            objects = new List<GameObject>();
            routines.Clear();
            pendingStart.Clear();
            destroyQueue.Clear();
        }

        public static void RunFor(float seconds)
        {
            float end = time + seconds - 1e-5f;
            while (time < end) RunFrame();
        }

        /// <summary>One frame: start, fixed step, update, coroutines, end of frame.</summary>
        public static void RunFrame()
        {
            // Each frame adds exactly 1/targetFrameRate seconds, or 1/60 when no rate is set,
            // whatever real time passes. Unity's frame time follows the clock instead. At a rate
            // of 30 each frame here adds about 0.0333.
            float delta = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            time += delta;
            downloads.RemoveAll(w => w.isDone);
            if (pendingLoad != null)
            {
                AsyncOperation op = pendingLoad;
                pendingLoad = null;
                LoadScene(pendingLoadIndex);
                op.isDone = true;
            }
            foreach (Behaviour b in pendingStart.OrderBy(b => b.order).ToList())
            {
                // Start reaches disabled behaviours too, unlike Unity, which waits until the
                // behaviour is enabled.
                if (b.destroyed || !b.gameObject.activeInHierarchy || b.started) continue;
                b.started = true;
                pendingStart.Remove(b);
                (b as MonoBehaviour)?.SendMessageSafe("Start");
            }
            Resume(c => c.wait is WaitForFixedUpdate);
            foreach (GameObject g in objects.ToList())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.Components.ToList())
                {
                    // Only Update is sent. Unity also sends FixedUpdate and LateUpdate, which
                    // scripts never get from this stub.
                    if (c is MonoBehaviour m && m.started && m.enabled) m.SendMessageSafe("Update");
                    else if (c is AudioSource a) a.Advance(delta);
                }
            }
            // A coroutine that yields a nested Coroutine or a WWW resumes on the next frame,
            // unlike Unity, which waits for it to finish. An AsyncOperation matches no check here,
            // so its coroutine is never resumed, whereas Unity resumes it when the load is done.
            Resume(c => c.wait == null || (c.wait is WaitForSeconds && time >= c.resumeAt - 1e-5f) || !(c.wait is YieldInstruction));
            Resume(c => c.wait is WaitForEndOfFrame);
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                LoadScene(level);
            }
        }

        /// <summary>Sends OnApplicationQuit to the active behaviours, as the player does on quitting.</summary>
        public static void Quit()
        {
            // Only OnApplicationQuit is sent; Unity follows it with OnDisable and OnDestroy.
            foreach (GameObject g in objects.Where(g => g.activeInHierarchy).ToList())
                foreach (MonoBehaviour m in g.Components.OfType<MonoBehaviour>().ToList())
                    m.SendMessageSafe("OnApplicationQuit");
        }

        private static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine c in routines.Where(due).ToList())
            {
                routines.Remove(c);
                if (!c.stopped) Step(c);
            }
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            running.Add(c);
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            finally { running.Remove(c); }
            if (!more || c.stopped) return;
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w) c.resumeAt = time + w.seconds;
            routines.Add(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in routines.Where(c => c.owner == owner).ToList())
            {
                c.stopped = true;
                routines.Remove(c);
            }
            foreach (Coroutine c in running.Where(c => c.owner == owner)) c.stopped = true;
        }

        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Created(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
        }

        internal static void ComponentAdded(Behaviour b)
        {
            b.order = ++order;
            if (!building && b.gameObject.activeInHierarchy) Enable(b);
        }

        /// <summary>Awake (once) and OnEnable for every behaviour that is now active in the tree.</summary>
        internal static void Activated(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (Component c in go.Components.ToList())
                if (c is Behaviour b && go.activeInHierarchy) Enable(b);
            foreach (Transform child in go.transform.Children.ToList())
                Activated(child.gameObject);
        }

        private static void Enable(Behaviour b)
        {
            if (!(b is MonoBehaviour m)) return;
            if (!m.awoken)
            {
                m.awoken = true;
                m.SendMessageSafe("Awake");
            }
            // OnEnable is sent even when enabled is false, unlike Unity, which sends it only to
            // enabled behaviours.
            m.SendMessageSafe("OnEnable");
            if (!m.started && !pendingStart.Contains(m)) pendingStart.Add(m);
        }

        /// <summary>OnDisable for every behaviour that is active in the tree now; their coroutines end.</summary>
        internal static void Deactivating(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (Transform child in go.transform.Children.ToList())
                Deactivating(child.gameObject);
            foreach (MonoBehaviour m in go.Components.OfType<MonoBehaviour>().ToList())
            {
                m.SendMessageSafe("OnDisable");
                StopCoroutines(m);
            }
        }

        internal static void QueueDestroy(Object o) => destroyQueue.Add(o);

        private static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (!(o is GameObject go))
            {
                // A destroyed component stays on its object and GetComponent still returns it,
                // unlike Unity, which removes it.
                o.destroyed = true;
                return;
            }
            // The behaviours get no OnDestroy, unlike Unity.
            if (go.activeInHierarchy) Deactivating(go);
            MarkDestroyed(go);
            go.transform.SetParent(null);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.Children) MarkDestroyed(child.gameObject);
        }

        internal static IEnumerable<GameObject> AllObjects() => objects.ToList();

        internal static void Downloading(WWW w) => downloads.Add(w);
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal bool stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath { get; internal set; } = Path.GetTempPath();

        /// <summary>Stand-in for the operating system: prints the URL.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

        /// <summary>Replaces the scene at the end of the frame.</summary>
        public static void LoadLevel(int index) => Host.LoadLevel(index);
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>The text files in the build output's Resources/path, by name.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(dir)) return new T[0];
            // Every file becomes a TextAsset, so asking for any other type gives an empty array,
            // unlike Unity, which also loads sprites, clips and other assets from Resources.
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => new TextAsset { name = Path.GetFileNameWithoutExtension(f), text = File.ReadAllText(f) })
                .OfType<T>().ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;

        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    /// <summary>The host sets the pointer; a touch is mouse button 0, as Unity maps it.</summary>
    public static class Input
    {
        internal static bool touching;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Buttons 1 and 2 are never pressed here, unlike Unity, which reports the right and middle
        /// mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && touching;
    }

}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>The scene is replaced on the next frame; then the operation is done.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // The mode is ignored: Additive also replaces the scene, unlike Unity, which keeps the
            // loaded scenes in Additive mode.
            var op = new AsyncOperation();
            Host.LoadSceneAsync(sceneName, op);
            return op;
        }

        /// <summary>Loading in Single mode has already removed every other scene: nothing is left to do.</summary>
        public static bool UnloadScene(int sceneBuildIndex) => true;
    }
}
