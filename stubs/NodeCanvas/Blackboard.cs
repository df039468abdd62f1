// Stand-in for NodeCanvas's Blackboard, IBlackboard and Variable: named values a graph's tasks share.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public class Variable
    {
        public string name;
        public Type varType;
        public object value;
    }

    public interface IBlackboard
    {
        Variable this[string varName] { get; }
        Variable SetValue(string varName, object value);
    }

    public class Blackboard : MonoBehaviour, IBlackboard
    {
        public List<Variable> variables = new List<Variable>();

        // The variable of that name, or null when there is none.
        public Variable this[string varName]
        {
            get
            {
                return variables.Find(v => v.name == varName);
            }
        }

        // Sets the variable, adding it when missing. A variable keeps the type it was made with:
        // a number of another type is converted to it (0 on a float variable stores 0f).
        public Variable SetValue(string varName, object value)
        {
            Variable variable = this[varName];
            if (variable == null)
            {
                variable = new Variable();
                variable.name = varName;
                variable.varType = value != null ? value.GetType() : typeof(object);
                variables.Add(variable);
            }
            else if (value is IConvertible && !variable.varType.IsInstanceOfType(value) && typeof(IConvertible).IsAssignableFrom(variable.varType))
            {
                value = Convert.ChangeType(value, variable.varType);
            }
            variable.value = value;
            return variable;
        }
    }
}
