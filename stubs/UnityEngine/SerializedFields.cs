// Part of the stand-in for the Unity engine: fills a script's serialized fields as a scene or prefab file would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Each public or [SerializeField] field of a script, when the script comes alive: from Engine.values if it has
    // the key "object/Class.field" or "Class.field" (null there leaves the field null); else, if the field is a still-null engine object,
    // the prefab Engine.prefabs builds for that key, or a blank placeholder named after the field; an array or
    // list of engine objects gets Engine.counts placeholders (none by default).
    internal static class SerializedFields
    {
        internal static void Fill(Component c)
        {
            if (c.filled) return;
            c.filled = true;
            Type type = c.GetType();
            if (type.Assembly == typeof(Object).Assembly) return;
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    string key = type.Name + "." + f.Name;
                    if (t != type && !Has(key)) key = t.Name + "." + f.Name;
                    if (Has(c.gameObject.name + "/" + key)) key = c.gameObject.name + "/" + key;   // a value for this object alone
                    FillField(c, f, key);
                }
            }
        }

        static bool Has(string key)
        {
            return (Engine.values?.ContainsKey(key) ?? false) || (Engine.prefabs?.ContainsKey(key) ?? false) || (Engine.counts?.ContainsKey(key) ?? false);
        }

        static void FillField(Component c, FieldInfo f, string key)
        {
            Type ft = f.FieldType;
            if (Engine.values != null && Engine.values.TryGetValue(key, out object value))
            {
                if (value != null) f.SetValue(c, Convert(value, ft));
                return;
            }
            Type element = ElementType(ft);
            if (c.placeholder && IsScript(element ?? ft)) return;   // no endless chain of placeholders
            if (f.GetValue(c) != null) return;
            if (typeof(Object).IsAssignableFrom(ft))
            {
                f.SetValue(c, Make(c, key, f.Name, ft));
            }
            else if (element != null && typeof(Object).IsAssignableFrom(element))
            {
                int count = Engine.counts != null && Engine.counts.TryGetValue(key, out int n) ? n : 0;
                IList items = ft.IsArray ? Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(ft);
                for (int i = 0; i < count; i++)
                {
                    Object item = Make(c, key, f.Name + i, element);
                    if (ft.IsArray) items[i] = item; else items.Add(item);
                }
                f.SetValue(c, items);
            }
        }

        // the element type of an array or List<>, else null
        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static bool IsScript(Type t)
        {
            return typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != typeof(Object).Assembly;
        }

        // the prefab for the key, or a blank: a child object named after the field carrying the component it asks for
        static Object Make(Component c, string key, string name, Type type)
        {
            GameObject prefab = World.PrefabByKey(key);
            if ((object)prefab != null)
            {
                if (type == typeof(GameObject)) return prefab;
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type) ?? prefab.AddComponent(type);
            }
            if (type == typeof(GameObject)) return new GameObject(name, c.gameObject);
            if (typeof(Transform).IsAssignableFrom(type)) return new GameObject(name, c.gameObject).transform;
            if (type.IsAbstract) return null;
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject child = new GameObject(name, c.gameObject);
                Component added = (Component)Activator.CreateInstance(type, true);
                added.placeholder = true;
                child.Attach(added);
                World.RefreshComponent(added);
                return added;
            }
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        // a table value in the field's type: arrays and lists from any sequence, numbers and enums converted
        static object Convert(object value, Type type)
        {
            if (type.IsInstanceOfType(value)) return value;
            Type element = ElementType(type);
            if (element != null && value is IEnumerable sequence && !(value is string))
            {
                object[] items = sequence.Cast<object>().Select(v => v == null ? null : Convert(v, element)).ToArray();
                IList result = type.IsArray ? Array.CreateInstance(element, items.Length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Length; i++)
                {
                    if (type.IsArray) result[i] = items[i]; else result.Add(items[i]);
                }
                return result;
            }
            if (type.IsEnum) return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
