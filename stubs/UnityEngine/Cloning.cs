// Part of the stand-in for the Unity engine: Instantiate, a deep copy whose inner references point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloning
    {
        internal static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)go == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = Copy(go, null, map);
            root.name = go.name + "(Clone)";
            root.transform.position = go.transform.position;
            root.transform.eulerAngles = go.transform.eulerAngles;
            foreach (Object o in map.Values)
                if (o is Component c && !(c is Transform)) Remap(c, map);
            World.Register(root);
            World.Refresh(root);
            return map[original];
        }

        // the object, its components (field for field) and its children; nothing comes alive yet
        static GameObject Copy(GameObject source, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, parent);
            copy.tag = source.tag;
            if (!source.activeSelf) copy.SetActive(false);
            copy.transform.CopyFrom(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // Every field is copied here, including private ones without SerializeField, and
                // Remap gives new arrays and lists whose elements stay shared unless they map to a
                // copied engine object. Unity's Instantiate copies only serialized fields and
                // copies serializable plain objects by value.
                Component clone = (Component)c.ShallowCopy();
                clone.awoken = clone.live = clone.started = clone.destroyed = false;
                if (clone is MonoBehaviour mb) mb.running = 0;
                copy.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children) Copy(child.gameObject, copy, map);
            return copy;
        }

        // fields that point into the original now point into the copy; arrays and lists are copied anew
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o)
                    {
                        if (map.TryGetValue(o, out Object inCopy)) f.SetValue(c, inCopy);
                    }
                    else if (value is Array array)
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object inCopy)) copy.SetValue(inCopy, i);
                        f.SetValue(c, copy);
                    }
                    else if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        IList copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object e in list) copy.Add(e is Object o2 && map.TryGetValue(o2, out Object inCopy) ? inCopy : e);
                        f.SetValue(c, copy);
                    }
                }
            }
        }
    }
}
