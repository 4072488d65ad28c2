// Stand-in for Odin Inspector's attributes (Sirenix.OdinInspector): they only change the Unity
// editor's inspector, so outside the editor they do nothing.
using System;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes
    {
        Small
    }

    public class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string groupName, bool expanded = false)
        {
        }
    }

    public class HideLabelAttribute : Attribute
    {
    }

    public class ValueDropdownAttribute : Attribute
    {
        public ValueDropdownAttribute(string valuesGetter)
        {
        }
    }

    /// <summary>
    /// Marks a method as an inspector button; the host presses it by the method's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(ButtonSizes size)
        {
        }
    }

    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition)
        {
        }
    }

    public class LabelTextAttribute : Attribute
    {
        public LabelTextAttribute(string text)
        {
        }
    }
}
