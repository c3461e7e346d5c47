// Stand-ins for UnityEngine's script attributes (Unity cannot be had here). SerializeField marks a
// field Instantiate copies; RequireComponent is honoured by AddComponent; the rest are for the
// editor.
using System;

namespace UnityEngine
{
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type;
        public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
    }
}

// VoiceControlLamp.cs names this namespace and uses nothing in it.
namespace UnityEngine.UI
{
    static class Empty { }
}
