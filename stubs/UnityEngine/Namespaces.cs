// Part of the stand-in for the Unity engine: namespaces the scripts name in a using but take nothing from.
namespace UnityEngine.EventSystems
{
    internal static class Placeholder { }
}

namespace UnityEngine.Diagnostics
{
    internal static class Placeholder { }
}
