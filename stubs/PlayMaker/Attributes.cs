// Stand-in for PlayMaker's action attributes and their enums: inspector hints that keep what they were given.
using System;

namespace HutongGames.PlayMaker
{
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
        public readonly string Category;

        public ActionCategoryAttribute(string category)
        {
            Category = category;
        }

        public ActionCategoryAttribute(ActionCategory category)
        {
            Category = category.ToString();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class UIHintAttribute : Attribute
    {
        public readonly UIHint Hint;

        public UIHintAttribute(UIHint hint)
        {
            Hint = hint;
        }
    }

    public class TooltipAttribute : Attribute
    {
        public readonly string Text;

        public TooltipAttribute(string text)
        {
            Text = text;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RequiredFieldAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class CheckForComponentAttribute : Attribute
    {
        public readonly Type Type0;

        public CheckForComponentAttribute(Type type0)
        {
            Type0 = type0;
        }
    }
}
