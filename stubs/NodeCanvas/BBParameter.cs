// Stand-in for NodeCanvas's BBParameter: a task field that holds its own value, or reads and writes a blackboard variable when it names one.
using System;

namespace NodeCanvas.Framework
{
    [Serializable]
    public abstract class BBParameter
    {
        // The blackboard variable this parameter is bound to; empty for a value of its own.
        public string name;
        public IBlackboard bb;

        protected bool isBound
        {
            get
            {
                return bb != null && !string.IsNullOrEmpty(name);
            }
        }
    }

    [Serializable]
    public class BBParameter<T> : BBParameter
    {
        private T ownValue;

        public BBParameter()
        {
        }

        public BBParameter(T value)
        {
            ownValue = value;
        }

        public T value
        {
            get
            {
                if (!isBound)
                {
                    return ownValue;
                }
                Variable variable = bb[name];
                return variable == null || variable.value == null ? default(T) : (T)variable.value;
            }
            set
            {
                if (isBound)
                {
                    bb.SetValue(name, value);
                }
                else
                {
                    ownValue = value;
                }
            }
        }

        public static implicit operator BBParameter<T>(T value)
        {
            return new BBParameter<T>(value);
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(name))
            {
                return "$" + name;
            }
            return ownValue == null ? "NULL" : ownValue.ToString();
        }
    }
}
