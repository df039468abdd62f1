// Stand-in for PlayMaker's variable types and FsmVariables: named values the actions read and write, found by name.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
    }

    public class FsmBool : NamedVariable
    {
        public bool Value;

        public static implicit operator FsmBool(bool value)
        {
            return new FsmBool { Value = value };
        }
    }

    public class FsmInt : NamedVariable
    {
        public int Value;
    }

    public class FsmFloat : NamedVariable
    {
        public float Value;

        public static implicit operator FsmFloat(float value)
        {
            return new FsmFloat { Value = value };
        }
    }

    public class FsmString : NamedVariable
    {
        public string Value;

        // As in PlayMaker, a string variable reads as its value where text is built from it.
        public override string ToString()
        {
            return Value;
        }
    }

    public class FsmColor : NamedVariable
    {
        public Color Value;

        public static implicit operator FsmColor(Color value)
        {
            return new FsmColor { Value = value };
        }
    }

    public class FsmVector3 : NamedVariable
    {
        public Vector3 Value;
    }

    public class FsmGameObject : NamedVariable
    {
        public GameObject Value;
    }

    public class FsmAnimationCurve
    {
        public AnimationCurve curve;
    }

    public class FsmEvent
    {
        public readonly string Name;

        public FsmEvent(string name)
        {
            Name = name;
        }
    }

    public enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    // Which object an action works on: the FSM's own object, or the one in GameObject.
    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption;
        public FsmGameObject GameObject;
    }

    // The FSM's variables by name. A name asked for the first time gets a new variable.
    public class FsmVariables
    {
        private readonly Dictionary<string, NamedVariable> m_vars = new Dictionary<string, NamedVariable>();

        private T Get<T>(string name) where T : NamedVariable, new()
        {
            NamedVariable v;
            if (!m_vars.TryGetValue(name, out v))
            {
                v = new T();
                m_vars.Add(name, v);
            }
            return (T)v;
        }

        public FsmGameObject GetFsmGameObject(string name)
        {
            return Get<FsmGameObject>(name);
        }

        public FsmString GetFsmString(string name)
        {
            return Get<FsmString>(name);
        }
    }
}
