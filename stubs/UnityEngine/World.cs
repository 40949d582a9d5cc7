// Part of the stand-in for the Unity engine: the scene in memory and the lifecycle of its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static string pendingScene;   // SceneManager.LoadScene: loaded at the end of the frame
        internal static string sceneName;      // the scene built last
        internal static int frame;
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int sceneBuilding;   // while a scene builder runs, components wait to come alive until it is done
        static int assetBuilding;   // while a prefab builder runs, new objects are assets

        static bool IsEngineType(Type t) => t.Assembly == typeof(World).Assembly;

        // a new root object: an asset while a prefab is built, else a scene object
        internal static void Register(GameObject go)
        {
            SetAsset(go, assetBuilding > 0);
            if (!go.asset) roots.Add(go);
        }

        static void SetAsset(GameObject go, bool asset)
        {
            go.asset = asset;
            foreach (Transform child in go.transform.children) SetAsset(child.gameObject, asset);
        }

        internal static GameObject MakeAsset(GameObject go)
        {
            Transform t = go.transform;
            if ((object)t.parentT != null) t.parentT.children.Remove(t);
            t.parentT = null;
            roots.Remove(go);
            SetAsset(go, true);
            Refresh(go);
            return go;
        }

        internal static void Reparent(Transform t, Transform p)
        {
            if (ReferenceEquals(t.parentT, p)) return;
            for (Transform up = p; (object)up != null; up = up.parentT)
                if (ReferenceEquals(up, t)) throw new InvalidOperationException("a transform cannot be its own ancestor");
            GameObject go = t.gameObject;
            if ((object)t.parentT != null) t.parentT.children.Remove(t);
            else roots.Remove(go);
            t.parentT = p;
            if ((object)p != null)
            {
                p.children.Add(t);
                SetAsset(go, p.gameObject.asset);
            }
            else if (!go.asset) roots.Add(go);
            Refresh(go);
        }

        // brings the components of go and below in line with whether they are active now:
        // Awake (after filling serialized fields) the first time, OnEnable / OnDisable on each change
        internal static void Refresh(GameObject go)
        {
            if (sceneBuilding > 0) return;
            foreach (Component c in go.components.ToArray()) RefreshComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void RefreshComponent(Component c)
        {
            if (sceneBuilding > 0 || c.destroyed) return;
            bool active = c.gameObject.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                SerializedFields.Fill(c);
                Call(c, "Awake");
                if (c.destroyed) return;
                active = c.gameObject.activeInHierarchy;
            }
            bool on = active && c.awoken && (!(c is Behaviour b) || b.enabled);
            if (on != c.live)
            {
                c.live = on;
                Call(c, on ? "OnEnable" : "OnDisable");
            }
            if (!active && c is MonoBehaviour mb && mb.running > 0) StopCoroutines(mb);
        }

        // the method that Unity would call by that name (any access, no parameters)
        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && !IsEngineType(t); t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            messages[(type, name)] = found;
            return found;
        }

        static void Call(Component c, string name)
        {
            if (IsEngineType(c.GetType())) return;
            MethodInfo m = Message(c.GetType(), name);
            if (m != null) Invoke(c, m, null);
        }

        // calls a script method as Unity does: an exception is logged, an IEnumerator result runs as a coroutine
        internal static void Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
        }

        internal static void InvokeStatic(MethodInfo m)
        {
            try { m.Invoke(null, null); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
        }

        static void LogException(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // Start for the scripts that have not started, then Update, for the scripts live at the frame's start
        internal static void UpdateScripts()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject root in roots.ToArray()) CollectLive(root, live);
            foreach (MonoBehaviour mb in live)
            {
                if (!mb.live || mb.started) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in live)
                if (mb.live && mb.started) Call(mb, "Update");
        }

        static void CollectLive(GameObject go, List<MonoBehaviour> live)
        {
            if (!go.activeSelf || go.destroyed) return;
            foreach (Component c in go.components)
                if (c.live && c is MonoBehaviour mb && !IsEngineType(c.GetType())) live.Add(mb);
            foreach (Transform child in go.transform.children) CollectLive(child.gameObject, live);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            owner.running++;
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        // runs the coroutine to its next yield and notes what it waits for
        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (co.done) return;
            if (!more) { Finish(co); return; }
            object waitFor = co.routine.Current;
            co.yieldFrame = frame;
            co.waitFor = waitFor;
            if (waitFor is WaitForSeconds w) co.resumeTime = Time.now + w.seconds;
            else if (waitFor is IEnumerator nested) co.waitFor = co.owner.gameObject.activeInHierarchy ? StartCoroutine(co.owner, nested) : null;
        }

        static bool Ready(Coroutine co)
        {
            if (frame <= co.yieldFrame) return false;
            switch (co.waitFor)
            {
                case WaitForSeconds _: return Time.now >= co.resumeTime - 1e-6;
                case WWW www: www.WaitForAnswer(); return true;
                case Coroutine inner: return inner.done;
                // WaitForEndOfFrame resumes here only in a later stepped frame, just as a null
                // yield does, while Unity resumes it at the end of the same frame it was yielded
                // in.
                default: return true;   // null, WaitForEndOfFrame, anything else: a frame
            }
        }

        static void Finish(Coroutine co)
        {
            if (co.done) return;
            co.done = true;
            co.owner.running--;
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, mb)) Finish(co);
        }

        internal static void StepCoroutines()
        {
            for (int i = 0; i < coroutines.Count; i++)
            {
                Coroutine co = coroutines[i];
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) Finish(co);
                else if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        internal static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if ((object)go != null && go.asset)
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (!destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        internal static void EndOfFrame()
        {
            DestroyQueued();
            coroutines.RemoveAll(co => co.done);
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            LoadSceneNow(name);
        }

        internal static void DestroyQueued()
        {
            for (int round = 0; destroyQueue.Count > 0 && round < 100; round++)
            {
                Object[] due = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in due) DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Transform t = go.transform;
                if ((object)t.parentT != null) t.parentT.children.Remove(t);
                else roots.Remove(go);
                TearDown(go);
            }
            else if (obj is Component c)
            {
                Retire(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void TearDown(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Retire(c);
            foreach (Transform child in go.transform.children.ToArray()) TearDown(child.gameObject);
            go.destroyed = true;
        }

        static void Retire(Component c)
        {
            if (c.destroyed) return;
            if (c.live)
            {
                c.live = false;
                Call(c, "OnDisable");
            }
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
            if (c is MonoBehaviour mb && mb.running > 0) StopCoroutines(mb);
        }

        // every scene object not kept by DontDestroyOnLoad goes, then the named scene is built
        internal static void LoadSceneNow(string name)
        {
            foreach (GameObject root in roots.ToArray())
                if (!root.keepOnLoad) DestroyNow(root);
            DestroyQueued();
            sceneBuilding++;
            try { Engine.sceneBuilder?.Invoke(name); }
            finally { sceneBuilding--; }
            sceneName = name;
            foreach (GameObject root in roots.ToArray()) Refresh(root);
            Engine.SceneLoaded();
        }

        // a prefab asset by resource path, or a blank asset object named after its last part
        internal static GameObject Prefab(string path)
        {
            GameObject go = PrefabByKey(path);
            if ((object)go != null) return go;
            go = new GameObject(Resources.LastPart(path), (GameObject)null);
            prefabCache[path] = MakeAsset(go);
            return go;
        }

        // the prefab the host's table builds for that key (once, then cached), or null
        internal static GameObject PrefabByKey(string key)
        {
            if (prefabCache.TryGetValue(key, out GameObject go)) return go;
            if (Engine.prefabs == null || !Engine.prefabs.TryGetValue(key, out Func<GameObject> build)) return null;
            assetBuilding++;
            try { go = build(); }
            finally { assetBuilding--; }
            if ((object)go != null) MakeAsset(go);
            prefabCache[key] = go;
            return go;
        }

        internal static void Clear()
        {
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            roots.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            prefabCache.Clear();
            pendingScene = null;
            sceneName = null;
            frame = 0;
            sceneBuilding = assetBuilding = 0;
        }
    }
}
