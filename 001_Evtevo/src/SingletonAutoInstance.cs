// The game's own auto-created singleton base (missing from the first commit), written from its callers.
using UnityEngine;

/// <summary>
/// Like Singleton, but the first Instance call with none alive creates it on a hidden object that
/// survives scene loads, then calls PostAutoInstance.
/// </summary>
public abstract class SingletonAutoInstance<T> : MonoBehaviour where T : SingletonAutoInstance<T>
{
	protected static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				go.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<T>();
				_instance.PostAutoInstance();
			}
			return _instance;
		}
	}

	/// <summary>
	/// An instance placed in a scene registers itself, unless one is already alive.
	/// </summary>
	protected virtual void Awake()
	{
		if (_instance == null)
		{
			_instance = (T)this;
		}
	}

	/// <summary>
	/// Called only on an instance that Instance created, right after AddComponent.
	/// </summary>
	protected virtual void PostAutoInstance()
	{
	}

	protected virtual void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}
