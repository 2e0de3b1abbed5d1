// Stand-in for Odin Inspector: the serialized base classes are plain MonoBehaviour / ScriptableObject, and its attributes only mark members for the editor.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : MonoBehaviour { }
    public class SerializedScriptableObject : ScriptableObject { }

    public enum ButtonSizes { Small = 0, Medium = 22, Large = 31, Gigantic = 62 }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute
    {
        public ButtonAttribute() { }
        public ButtonAttribute(string name, ButtonSizes size = ButtonSizes.Small) { }
    }
    public sealed class TableListAttribute : Attribute { }
    public sealed class TableColumnWidthAttribute : Attribute { public TableColumnWidthAttribute(int width, bool resizable = true) { } }
    public sealed class HideLabelAttribute : Attribute { }
    public sealed class FoldoutGroupAttribute : Attribute { public FoldoutGroupAttribute(string groupName) { } }
    public sealed class ShowInInspectorAttribute : Attribute { }
}
