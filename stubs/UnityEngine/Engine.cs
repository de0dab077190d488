// Stand-in for the Unity engine's player loop (not the real library): scene loading, the life
// cycle of behaviours, coroutines, deferred destroys and a fixed frame step. `Engine` is the
// stand-in's face to the host program, which plays Unity's part.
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
        /// <summary>Seconds of unscaled time that one frame lasts.</summary>
        public const float FrameStep = 1f / 30f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static List<Action> later = new List<Action>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<string> sceneOrder = new List<string>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool loading;
        private static string pendingScene;

        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; private set; } = "";

        /// <summary>Every live object of the scene, prefabs left out.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed && !IsPrefab(o)); } }

        public static void RegisterScene(string name, Action builder)
        {
            builders[name] = builder;
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
        }

        /// <summary>Makes a template object: it and its children never run.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isPrefab = true;
            return go;
        }

        /// <summary>Ends everything and resets time, input and the pending scene (a new run).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Kill(go);
            objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); later.Clear();
            pendingScene = null; QuitRequested = false; ActiveScene = ""; FrameCount = 0;
            Time.Reset(); Input.Clear(); Random.InitState(Random.DefaultSeed);
        }

        /// <summary>Loads a scene at once, as at the start of the player.</summary>
        public static void LoadNow(string name)
        {
            pendingScene = name;
            LoadPending();
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        internal static void Later(Action action) { later.Add(action); }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            FrameCount++;
            Time.Advance();
            List<Action> due = later;
            later = new List<Action>();
            foreach (Action a in due) Guard(a);

            MonoBehaviour[] snapshot = behaviours.ToArray();
            foreach (MonoBehaviour b in snapshot)
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    object r = Call(b, HooksOf(b).start, null);
                    if (r is IEnumerator e) Start(b, e, null);
                }
            foreach (MonoBehaviour b in snapshot) CallStarted(b, HooksOf(b).update);
            StepRoutines(snapshot, false);
            foreach (MonoBehaviour b in snapshot) CallStarted(b, HooksOf(b).lateUpdate);
            foreach (MonoBehaviour b in snapshot) CallStarted(b, HooksOf(b).onGUI);
            StepRoutines(snapshot, true);
            DestroyQueued();
            Input.Clear();
            if (pendingScene != null) LoadPending();
        }

        /// <summary>The per-frame messages a behaviour's class has (FindMethod caches them per class).</summary>
        internal sealed class Hooks
        {
            public MethodInfo start, update, lateUpdate, onGUI;
        }

        private static Hooks HooksOf(MonoBehaviour b)
        {
            if (b.hooks != null) return b.hooks;
            Type type = b.GetType();
            return b.hooks = new Hooks
            {
                start = FindMethod(type, "Start"), update = FindMethod(type, "Update"),
                lateUpdate = FindMethod(type, "LateUpdate"), onGUI = FindMethod(type, "OnGUI")
            };
        }

        private static void CallStarted(MonoBehaviour b, MethodInfo m)
        {
            if (m != null && b.started && Runs(b)) Call(b, m, null);
        }

        private static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy;
        }

        private static void LoadPending()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!builders.TryGetValue(name, out Action builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in objects.ToArray()) Kill(go);
            objects.Clear(); behaviours.Clear(); destroyQueue.Clear();
            ActiveScene = name;
            Time.LevelLoaded();
            loading = true;
            try { builder(); } finally { loading = false; }
            foreach (MonoBehaviour b in behaviours.ToArray()) Wake(b);
            int index = sceneOrder.IndexOf(name);
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.awoken && b.gameObject.activeInHierarchy) Invoke(b, "OnLevelWasLoaded", new object[] { index });
            SceneManager.RaiseLoaded(new Scene(name));
        }

        internal static void Created(GameObject go) { objects.Add(go); }

        internal static GameObject NewUnregistered(string name)
        {
            GameObject go = new GameObject(name);
            objects.Remove(go);
            return go;
        }

        internal static bool IsPrefab(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parentRef) if (t.gameObject.isPrefab) return true;
            return false;
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            if (!loading && !IsPrefab(b.gameObject)) Wake(b);
        }

        internal static void Instantiated(GameObject clone)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(clone, tree);
            objects.AddRange(tree);
            List<MonoBehaviour> added = new List<MonoBehaviour>();
            foreach (GameObject go in tree) foreach (Component c in go.components) if (c is MonoBehaviour b) added.Add(b);
            behaviours.AddRange(added);
            if (!loading) foreach (MonoBehaviour b in added) Wake(b);
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, into);
        }

        /// <summary>Awake on first activation, then OnEnable, as Unity does.</summary>
        private static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy || IsPrefab(b.gameObject)) return;
            if (!b.awoken) { b.awoken = true; Invoke(b, "Awake", null); }
            if (b.enabled && !b.destroyed) Invoke(b, "OnEnable", null);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool nowActive = go.activeInHierarchy;
            if (wasActive == nowActive || IsPrefab(go) || loading) return;
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour b)
                    {
                        if (nowActive) Wake(b);
                        else if (b.awoken) { b.StopAllCoroutines(); if (b.enabled) Invoke(b, "OnDisable", null); }
                    }
        }

        internal static void QueueDestroy(Object obj) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }

        private static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queue)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject go) Kill(go);
                    else if (o is Component c) { if (c is MonoBehaviour b) End(b); c.gameObject.components.Remove(c); c.destroyed = true; }
                    else o.destroyed = true;
                }
            }
        }

        private static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
            foreach (Component c in go.components) if (c is MonoBehaviour b) End(b);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
        }

        /// <summary>
        /// Destroying runs only OnDestroy here, both for Destroy and when a scene is unloaded;
        /// Unity calls OnDisable first on an enabled behaviour whose object is active.
        /// </summary>
        private static void End(MonoBehaviour b)
        {
            b.StopAllCoroutines();
            if (b.awoken && !b.destroyed) Invoke(b, "OnDestroy", null);
            behaviours.Remove(b);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message method if the behaviour has one; an exception is logged, as Unity does.</summary>
        internal static object Invoke(MonoBehaviour b, string name, object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return null;
            if (m.GetParameters().Length != (args == null ? 0 : args.Length)) args = m.GetParameters().Length == 0 ? null : args;
            return Call(b, m, args);
        }

        private static object Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        private static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { LogException(e); }
        }

        private static void LogException(Exception e)
        {
            string where = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + where);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Routine r = new Routine { name = name };
            r.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return r.handle;
            }
            owner.routines.Add(r);
            Step(owner, r);
            return r.handle;
        }

        private static void StepRoutines(MonoBehaviour[] snapshot, bool endOfFrame)
        {
            foreach (MonoBehaviour b in snapshot)
            {
                if (b.routines.Count == 0 || b.destroyed || !b.gameObject.activeInHierarchy) continue;
                foreach (Routine r in b.routines.ToArray())
                {
                    if (r.done || r.endOfFrame != endOfFrame || r.resumeFrame > FrameCount || Time.time < r.waitUntil) continue;
                    if (r.waitFor != null && !r.waitFor.done) continue;
                    Step(b, r);
                }
            }
        }

        private static void Step(MonoBehaviour owner, Routine r)
        {
            r.endOfFrame = false; r.waitFor = null; r.waitUntil = 0;
            r.resumeFrame = FrameCount + 1;
            while (!r.done)
            {
                IEnumerator top = r.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); moved = false; r.stack.Clear(); }
                if (r.done) return;
                if (!moved)
                {
                    if (r.stack.Count > 0) r.stack.Pop();
                    if (r.stack.Count == 0) { r.done = true; owner.routines.Remove(r); }
                    continue;
                }
                object y = top.Current;
                if (y is WaitForSeconds w) r.waitUntil = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame) { r.endOfFrame = true; r.resumeFrame = FrameCount; }
                else if (y is Coroutine c) r.waitFor = FindRoutine(owner, c);
                else if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                return;
            }
        }

        private static Routine FindRoutine(MonoBehaviour owner, Coroutine c)
        {
            foreach (MonoBehaviour b in behaviours) foreach (Routine r in b.routines) if (r.handle == c) return r;
            return null;
        }
    }
}
