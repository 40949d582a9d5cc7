// Part of the stand-in for the Unity engine: Resources and the assets it hands out (TextAsset, Sprite, AudioClip).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }

        public override string ToString() => text;
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    // text from files under Engine.resourcesPath; prefabs from Engine.prefabs; blank art named after the path
    public static class Resources
    {
        static readonly string[] textExtensions = { ".json", ".txt" };
        static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            TextAsset text = LoadText(path);
            if (text != null) return text;
            if (path.StartsWith("Data/")) return null;
            return World.Prefab(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Gives a one-element array holding what Load<T> gives for the path itself, unlike
            // Unity, which gathers every asset of type T under that folder.
            return new[] { Load<T>(path) };
        }

        static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset)) return LoadText(path);
            if (type == typeof(Object)) return Load(path);
            if (type == typeof(GameObject)) return World.Prefab(path);
            if (typeof(Component).IsAssignableFrom(type)) return World.Prefab(path).GetComponent(type);
            string key = type.Name + ":" + path;
            // A type with no text file or prefab gets a cached blank object named after the last
            // path part, where Unity gives null for a missing asset.
            if (!blanks.TryGetValue(key, out Object blank))
            {
                blank = (Object)Activator.CreateInstance(type, true);
                blank.name = LastPart(path);
                blanks[key] = blank;
            }
            return blank;
        }

        static TextAsset LoadText(string path)
        {
            foreach (string extension in textExtensions)
            {
                string file = Path.Combine(Engine.resourcesPath ?? "", path + extension);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file, Encoding.UTF8)) { name = LastPart(path) };
            }
            return null;
        }

        internal static string LastPart(string path) => path.Substring(path.LastIndexOf('/') + 1);

        internal static void Forget() => blanks.Clear();
    }
}
