// Stand-in for Audio Toolkit's SingletonMonoBehaviour: one live instance per type, the one that woke first, else the one found in the scene, else a new one.
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            if (instance == null)
            {
                // As in the toolkit, asking for the instance makes one when the scene has none.
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    public static bool DoesInstanceExist()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<T>();
        }
        return instance != null;
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
    }
}
