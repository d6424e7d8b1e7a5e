// Stand-in for Unity's player loop, driven by the host and the tests (this class is the stand-in's own API):
// Reset, Frame, RunFor, RunUntil, RegisterPrefab, RegisterScene, Pause. It also keeps the objects of the scene and
// sends the messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, ...) by reflection.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        static int inFlight;
        static bool quitting;
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static int suspendActivation;

        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due;
        }

        // ---- the host's and tests' API ----

        // Destroys every object, drops coroutines, invokes, prefabs and scenes, empties PlayerPrefs and resets Time,
        // the active scene (index 0) and Application.persistentDataPath (a new temporary folder when null).
        public static void Reset(string persistentDataPath = null)
        {
            for (int pass = 0; pass < 3 && objects.Count > 0; pass++)
                foreach (var go in objects.ToArray())
                    if (go.transform.parent == null) DestroyTree(go, pass < 2);
            objects.Clear();
            components.Clear();
            pendingDestroys.Clear();
            invokes.Clear();
            prefabs.Clear();
            Coroutine.StopAll();
            Action drop;
            while (mainThread.TryDequeue(out drop)) { }
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Application.Reset(persistentDataPath ?? Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N")));
            PlayerPrefs.Reset();
            quitting = false;
        }

        // Runs one frame: time advances, finished web requests and scene loads are handed over, then Start, Update,
        // Invoke, coroutines, LateUpdate, end-of-frame coroutines and the destroys that were asked for.
        public static void Frame(float deltaTime = 1f / 30)
        {
            if (quitting) { TearDown(); return; }   // after Quit no frame runs: the objects are destroyed
            var waitUntil = DateTime.UtcNow.AddSeconds(deltaTime);
            while (Volatile.Read(ref inFlight) > 0 && mainThread.IsEmpty && DateTime.UtcNow < waitUntil) Thread.Sleep(1);
            Time.Advance(deltaTime);
            Input.NextFrame();
            Action action;
            while (mainThread.TryDequeue(out action)) Guard(action);
            SceneManager.ProcessPending();
            StartPending();
            Broadcast("Update", true);
            RunInvokes();
            Coroutine.Tick(false);
            Broadcast("LateUpdate", true);
            Broadcast("OnGUI", true);
            Coroutine.Tick(true);
            ProcessDestroys();
            if (quitting) TearDown();
        }

        public static void RunFor(float seconds)
        {
            var end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end - 1e-4f && !quitting) Frame();
        }

        // Runs frames until the condition holds (true) or maxSeconds of simulated time have passed (false).
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            var end = Time.unscaledTime + maxSeconds;
            while (!condition())
            {
                if (Time.unscaledTime >= end - 1e-4f || quitting) return false;
                Frame();
            }
            return true;
        }

        // What Resources.Load<GameObject>(resourcesPath) returns. The prefab leaves the scene: it is no longer
        // updated (register it before adding components to keep Awake from running on it).
        public static void RegisterPrefab(string resourcesPath, GameObject prefab)
        {
            prefab.transform.SetParent(null, false);
            prefab.isPrefabAsset = true;
            RefreshTree(prefab);
            prefabs[resourcesPath] = prefab;
        }

        // The content of a scene: build runs when the scene with that index (or name) is loaded, and places its objects.
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            SceneManager.Register(buildIndex, name, build);
        }

        // Sends OnApplicationPause(paused) to every active component, as when the app goes to the background.
        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", false, paused);
        }

        public static bool HasQuit { get { return quitting; } }

        // ---- engine internals ----

        internal static void Quit()
        {
            if (quitting) return;
            Broadcast("OnApplicationQuit", false);
            PlayerPrefs.Save();
            quitting = true;
        }

        static void TearDown()
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null) DestroyTree(go, true);
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void RegisterComponent(Component c) { components.Add(c); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.destroyed && !g.IsAsset).ToArray();
        }

        internal static IEnumerable<Object> AllObjects()
        {
            return objects.Where(g => !g.destroyed).Cast<Object>().Concat(objects.Where(g => !g.destroyed).SelectMany(g => g.components));
        }

        // Hands a result from another thread to the frame loop.
        internal static void Post(Action action) { mainThread.Enqueue(action); }

        internal static void BeginRequest() { Interlocked.Increment(ref inFlight); }
        internal static void EndRequest(Action onMainThread)
        {
            Interlocked.Decrement(ref inFlight);
            Post(onMainThread);
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Awake at the first activation, then OnEnable/OnDisable as the component's active-and-enabled state changes.
        internal static void Refresh(Component c)
        {
            if (suspendActivation > 0 || c.destroyed || c is Transform) return;
            var go = c.gameObject;
            bool active = go.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            var b = c as Behaviour;
            bool enable = !c.destroyed && go.activeInHierarchy && (b == null || b.enabled);
            if (enable && !c.enabledCalled)
            {
                c.enabledCalled = true;
                Send(c, "OnEnable");
            }
            else if (!enable && c.enabledCalled)
            {
                c.enabledCalled = false;
                Send(c, "OnDisable");
            }
            if (!go.activeInHierarchy && c is MonoBehaviour m) Coroutine.Stop(m, x => true);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (suspendActivation > 0 || go.destroyed) return;
            foreach (var c in go.components.ToArray()) Refresh(c);
            foreach (var child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        static void StartPending()
        {
            foreach (var c in components.ToArray())
            {
                if (!c.enabledCalled || c.started || c.destroyed) continue;
                c.started = true;
                Send(c, "Start");
            }
        }

        // Sends a message to every component that is active and enabled (started ones only for updates).
        static void Broadcast(string message, bool startedOnly, params object[] args)
        {
            foreach (var c in components.ToArray())
                if (c.enabledCalled && !c.destroyed && (c.started || !startedOnly)) Send(c, message, args);
        }

        static void Send(Component c, string message, params object[] args)
        {
            var m = FindMessage(c.GetType(), message);
            if (m != null) Call(c, m, m.GetParameters().Length == 0 ? null : args);
        }

        // Unity's rule: the most-derived method of that name is called, whatever its visibility.
        static MethodInfo FindMessage(Type type, string message)
        {
            var key = new KeyValuePair<Type, string>(type, message);
            MethodInfo found;
            if (messages.TryGetValue(key, out found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
            messages[key] = found;
            return found;
        }

        internal static void SendToAsset(Object target, string message)
        {
            var m = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null) Call(target, m, null);
        }

        // Calls a message; a returned IEnumerator runs as a coroutine (IEnumerator Start); exceptions are logged.
        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                var result = m.Invoke(target, args);
                var routine = result as IEnumerator;
                var mb = target as MonoBehaviour;
                if (routine != null && mb != null) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
            catch (Exception e) { Debug.LogException(e, target as Object); }
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.target == null) { invokes.Remove(inv); continue; }
                if (Time.time < inv.due) continue;
                invokes.Remove(inv);
                var m = MonoBehaviour.FindMethod(inv.target.GetType(), inv.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.target, m, null);
            }
        }

        // ---- destroying ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroys()
        {
            foreach (var p in pendingDestroys.ToArray())
            {
                if (p.Value > Time.time) continue;
                pendingDestroys.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go) DestroyTree(go, true);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c) DestroyComponent(c, true);
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go, bool messages)
        {
            if (go.destroyed) return;
            foreach (var c in go.components.ToArray()) DestroyComponent(c, messages);
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject, messages);
            var parent = go.transform.parent;
            if (parent != null) parent.children.RemoveAll(t => ReferenceEquals(t, go.transform));
            go.destroyed = true;
            go.transform.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c, bool messages)
        {
            if (c.destroyed) return;
            if (messages && c.enabledCalled) Send(c, "OnDisable");
            c.enabledCalled = false;
            if (messages && c.awoken) Send(c, "OnDestroy");
            if (c is MonoBehaviour m)
            {
                Coroutine.Stop(m, x => true);
                invokes.RemoveAll(i => i.target == (object)m);
            }
            c.destroyed = true;
            components.Remove(c);
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }
    }
}
