using UnityEngine;

/// <summary>
/// Single-instance access for this player form; a duplicate only logs and does not replace the
/// first.
/// </summary>
public class BeatbuddyPossessed : PlayerPossessed 
{
	protected static BeatbuddyPossessed _instance;

	//Awake: Make script Singleton compatible. This script is made singelton compatible since there only be exist one instance.
	protected virtual void Awake()
	{
		if(_instance != null)
		{
			Debug.Log(string.Format("Multiple instances of script {0}!", GetType()), gameObject);
			Debug.Log("Other instance: " + _instance, _instance);
		}
		else
		{
			_instance = this;
		}
	}
	
	//OnDestroy: Set the static variable null
	public virtual void OnDestroy()
	{
		// Only the registered instance clears the shared static.
		if (_instance == this)
		{
			_instance = null;
		}
	}
	
	public static BeatbuddyPossessed Instance
	{
		get{ return _instance; }
	}
}
