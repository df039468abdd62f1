// Stand-in for Stan's Assets' shared parts: SA_Result/SA_Error, the Singleton base and SA_StatusBar.
using UnityEngine;

namespace SA.Foundation.Templates
{
    public class SA_Error
    {
        public SA_Error(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public int Code { get; private set; }
        public string Message { get; private set; }
    }

    /// <summary>
    /// Succeeded when there is no error.
    /// </summary>
    public class SA_Result
    {
        public SA_Result()
        {
        }

        public SA_Result(SA_Error error)
        {
            Error = error;
        }

        public SA_Error Error { get; private set; }

        public bool IsSucceeded
        {
            get { return Error == null; }
        }
    }
}

namespace SA.Common.Pattern
{
    /// <summary>
    /// The first read of Instance finds the component in the scene or makes it on a new object
    /// that is kept across scene loads.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Object.FindObjectOfType<T>();
                    if (instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        Object.DontDestroyOnLoad(go);
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}

/// <summary>
/// Holds the last status text; there is no screen to show it on.
/// </summary>
public static class SA_StatusBar
{
    public static string text = string.Empty;
}
