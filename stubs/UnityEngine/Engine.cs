// Part of the stand-in for the Unity engine: the hooks the host drives it by (settings, frames, input, scenes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static string resourcesPath;                                   // folder of Resources
        public static string prefsPath = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.json";
        public static Action<string> log = Console.WriteLine;                 // where Debug.Log lines go
        public static Action<string> sceneBuilder;                            // builds the named scene
        public static Dictionary<string, Func<GameObject>> prefabs;           // by resource path or by "Class.field"
        public static Dictionary<string, int> counts;                         // "Class.field" -> placeholders in an array or list field
        public static Dictionary<string, object> values;                      // "Class.field" -> value of a field (null = leave null)
        public static bool quitRequested;
        public static float deltaTime = 1f / 30f;

        static bool booted;
        static List<MethodInfo> afterSceneLoad;   // initializers waiting for the first scene

        // makes a built object (with its children) a prefab asset: out of the scene, no lifecycle
        public static GameObject Asset(GameObject go)
        {
            return World.MakeAsset(go);
        }

        // calls the static [RuntimeInitializeOnLoadMethod] methods: BeforeSceneLoad ones now,
        // AfterSceneLoad ones once the first scene is built and awake (now, if it already is)
        public static void Boot()
        {
            if (booted) return;
            booted = true;
            List<MethodInfo> before = new List<MethodInfo>(), after = new List<MethodInfo>();
            foreach (MethodInfo m in Initializers())
            {
                var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                (a.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? before : after).Add(m);
            }
            foreach (MethodInfo m in before) World.InvokeStatic(m);
            afterSceneLoad = after;
            if (World.sceneName != null) SceneLoaded();
        }

        internal static void SceneLoaded()
        {
            if (afterSceneLoad == null) return;
            List<MethodInfo> due = afterSceneLoad;
            afterSceneLoad = null;
            foreach (MethodInfo m in due) World.InvokeStatic(m);
        }

        // every assembly that uses the engine, with the ones they reference loaded too
        static IEnumerable<MethodInfo> Initializers()
        {
            HashSet<string> seen = new HashSet<string>();
            Queue<Assembly> queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (queue.Count > 0)
            {
                Assembly a = queue.Dequeue();
                if (!seen.Add(a.GetName().Name) || a.IsDynamic) continue;
                AssemblyName[] refs = a.GetReferencedAssemblies();
                foreach (AssemblyName r in refs)
                {
                    if (seen.Contains(r.Name) || r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name == "netstandard" || r.Name == "mscorlib") continue;
                    try { queue.Enqueue(Assembly.Load(r)); } catch (Exception) { }
                }
                if (!refs.Any(r => r.Name == "UnityEngine")) continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)) && m.GetParameters().Length == 0) yield return m;
            }
        }

        // at once: the scene goes as with SceneManager.LoadScene, then the named one is built
        public static void LoadScene(string name)
        {
            World.pendingScene = null;
            World.DestroyQueued();
            World.LoadSceneNow(name);
        }

        // one frame: Start and Update, coroutines, the destroys of the frame, a pending scene load
        public static void Step()
        {
            World.frame++;
            Time.now += deltaTime;
            Input.BeginFrame();
            World.UpdateScripts();
            World.StepCoroutines();
            World.EndOfFrame();
            Input.Clear(false);
        }

        // frames until that much simulated time has passed (fewer if the game quits)
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames && !quitRequested; i++) Step();
        }

        public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);
        public static void Tap() => Input.pendingTap = true;
        public static void Seed(int seed) => Random.source = new System.Random(seed);

        // the live root objects of the scene in creation order, inactive ones too
        public static IEnumerable<GameObject> Roots()
        {
            return World.roots.Where(go => !go.destroyed).ToArray();
        }

        // everything goes (DontDestroyOnLoad objects too); caches, time, input and the quit flag start anew
        public static void Reset()
        {
            World.Clear();
            Resources.Forget();
            PlayerPrefs.Forget();
            Input.Clear(true);
            Time.now = 0;
            quitRequested = false;
            booted = false;
            afterSceneLoad = null;
        }
    }
}
