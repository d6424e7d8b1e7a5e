// Stand-in for UnityEngine.SceneManagement: scenes by build index and name, whose content the host or a test
// registers (EngineLoop.RegisterScene). Loads complete on a later frame; a single-mode load destroys the root objects
// not kept with DontDestroyOnLoad, runs the scene's build, then raises activeSceneChanged and sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal const int DontDestroyOnLoadHandle = -1;
        internal int handle;   // build index + 1; 0 is no scene

        public int buildIndex { get { return handle > 0 ? handle - 1 : -1; } }
        public string name { get { return handle == DontDestroyOnLoadHandle ? "DontDestroyOnLoad" : SceneManager.NameOf(buildIndex); } }

        public GameObject[] GetRootGameObjects()
        {
            var h = handle;
            return EngineLoop.SceneObjects().Where(g => g.transform.parent == null && g.sceneHandle == h).ToArray();
        }

        public bool Equals(Scene other) { return handle == other.handle; }
        public override bool Equals(object o) { return o is Scene s && Equals(s); }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        class Entry { public string name; public Action build; }
        class Pending { public int handle; public LoadSceneMode mode; public AsyncOperation op; public int frame; }

        static readonly Dictionary<int, Entry> registered = new Dictionary<int, Entry>();
        static readonly List<Pending> pending = new List<Pending>();
        static readonly List<int> loaded = new List<int> { 1 };
        static int active = 1;
        static int building;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static int CreationSceneHandle { get { return building != 0 ? building : active; } }
        internal static Scene SceneFromHandle(int handle) { return new Scene { handle = handle }; }

        internal static string NameOf(int buildIndex)
        {
            Entry e;
            return registered.TryGetValue(buildIndex, out e) ? e.name : "Scene" + buildIndex;
        }

        internal static void Register(int buildIndex, string name, Action build)
        {
            registered[buildIndex] = new Entry { name = name, build = build };
        }

        internal static void Reset()
        {
            registered.Clear();
            pending.Clear();
            loaded.Clear();
            loaded.Add(1);
            active = 1;
            building = 0;
            sceneLoaded = null;
            activeSceneChanged = null;
        }

        public static Scene GetActiveScene() { return SceneFromHandle(active); }

        public static Scene GetSceneByName(string name)
        {
            var h = loaded.FirstOrDefault(x => SceneFromHandle(x).name == name);
            return SceneFromHandle(h);
        }

        static int HandleOf(string sceneName)
        {
            foreach (var kv in registered)
                if (kv.Value.name == sceneName) return kv.Key + 1;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return 0;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var h = HandleOf(sceneName);
            return h == 0 ? null : Queue(h, mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded.");
                return null;
            }
            // Any index from 0 up is queued here, registered or not. An unregistered index loads
            // as an empty scene named "Scene" plus the index. Unity logs an error and returns null
            // for an index that is not in the build settings.
            return Queue(sceneBuildIndex + 1, mode);
        }

        // Unloads at once (Unity's obsolete synchronous form).
        public static bool UnloadScene(string sceneName) { return Unload(GetSceneByName(sceneName).handle); }

        static AsyncOperation Queue(int handle, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add(new Pending { handle = handle, mode = mode, op = op, frame = Time.frameCount });
            return op;
        }

        // Called by EngineLoop at the start of each frame: loads asked for in an earlier frame complete, in order.
        internal static void ProcessPending()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.frame >= Time.frameCount) continue;
                pending.Remove(p);
                Load(p.handle, p.mode);
                p.op.Complete();
            }
        }

        static void Load(int handle, LoadSceneMode mode)
        {
            var old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in EngineLoop.SceneObjects())
                    if (go.transform.parent == null && go.sceneHandle != Scene.DontDestroyOnLoadHandle) EngineLoop.DestroyNow(go);
                loaded.Clear();
                Time.LevelLoaded();
            }
            if (!loaded.Contains(handle)) loaded.Add(handle);
            if (mode == LoadSceneMode.Single) active = handle;
            Entry e;
            if (registered.TryGetValue(handle - 1, out e) && e.build != null)
            {
                building = handle;
                EngineLoop.Guard(e.build);
                building = 0;
            }
            var scene = SceneFromHandle(handle);
            if (mode == LoadSceneMode.Single) EngineLoop.Guard(() => activeSceneChanged?.Invoke(old, scene));
            EngineLoop.Guard(() => sceneLoaded?.Invoke(scene, mode));
        }

        static bool Unload(int handle)
        {
            // Here the last loaded scene can be unloaded, which leaves none loaded while active
            // still names it; Unity does not unload the last loaded scene.
            if (!loaded.Contains(handle)) return false;
            foreach (var go in SceneFromHandle(handle).GetRootGameObjects()) EngineLoop.DestroyNow(go);
            loaded.Remove(handle);
            if (active == handle && loaded.Count > 0)
            {
                var old = GetActiveScene();
                active = loaded[0];
                EngineLoop.Guard(() => activeSceneChanged?.Invoke(old, GetActiveScene()));
            }
            return true;
        }
    }
}
