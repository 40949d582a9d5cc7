// Part of the stand-in for the Unity engine: the base of every engine object, with Unity's destroyed-equals-null rule.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        // true once the engine has really destroyed the object (at the end of the frame of Destroy)
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && (object)c.gameObject != null ? c.gameObject.name : objectName; }
            set { if (this is Component c && (object)c.gameObject != null) c.gameObject.name = value; else objectName = value; }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original)
        {
            if ((object)original == null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            return Cloning.Instantiate(original);
        }

        public static void Destroy(Object obj)
        {
            World.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if ((object)go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        // a shallow copy (fields as they are); used by Instantiate
        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    /// <summary>
    /// Only the two scene-load times exist in this stub; Unity's enum also has
    /// AfterAssembliesLoaded, BeforeSplashScreen and SubsystemRegistration.
    /// </summary>
    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0,
        BeforeSceneLoad = 1,
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; private set; }
        public RuntimeInitializeOnLoadMethodAttribute() : this(RuntimeInitializeLoadType.AfterSceneLoad) { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }
}
