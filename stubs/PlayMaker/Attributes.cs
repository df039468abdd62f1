// Stand-in for PlayMaker's action attributes and their enums: inspector hints, which keep nothing.
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// Only two of PlayMaker's many action categories are defined here.
    /// </summary>
    public enum ActionCategory
    {
        Animation,
        Physics
    }

    public enum UIHint
    {
        None,
        Variable
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActionCategoryAttribute : Attribute
    {
        /// <summary>
        /// Keeps no category, while PlayMaker's attribute stores it for its action browser.
        /// </summary>
        public ActionCategoryAttribute(string category)
        {
        }

        public ActionCategoryAttribute(ActionCategory category)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint)
        {
        }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RequiredFieldAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class CheckForComponentAttribute : Attribute
    {
        public CheckForComponentAttribute(Type type0)
        {
        }
    }
}
