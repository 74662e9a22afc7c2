/*
 * Keeps the first T instance that runs Awake in a static field. It logs any later instance without
 * replacing the first, and clears the field only when that first instance is destroyed.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    protected static Singleton<T> _instance;

    public static T Instance
    {
        get
        {
            return _instance as T;
        }
    }

    protected virtual void Awake()
    {
        if (_instance != null)
        {
            Debug.Log(string.Format("Multiple instances of script {0}!", GetType()), gameObject);
            Debug.Log("Other instance: " + _instance, _instance);
        }
        else
        {
            _instance = this;
        }
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
