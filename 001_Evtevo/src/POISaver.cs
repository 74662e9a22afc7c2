/*
 * Keeps an array of named points of interest, each a position and size, on a component that exists
 * only outside play mode. The Instance getter reuses any POISaver already in the scene and creates
 * a hidden one in the editor when none exists. During play it returns null, and Awake destroys the
 * object there.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class POISaver : MonoBehaviour
{
	private static POISaver _instance;
	public static POISaver Instance
	{
		get
		{
			if ( _instance == null )
			{
				var instances = FindObjectsOfType( typeof( POISaver ) );
				if ( instances.Length > 0 )
				{
					_instance = (POISaver) instances[0];
				}
				else
				{
					if ( Application.isPlaying )
						return null;
					_instance = new GameObject( "_POIS_" ) { hideFlags = HideFlags.HideInHierarchy }.AddComponent<POISaver>();
				}
			}
			return _instance;
		}
	}
	[SerializeField, HideInInspector]
	public POI[] POIs = new POI[0];

	private void Awake()
	{
		_instance = this;
		if ( Application.isPlaying )
			Destroy( gameObject );
	}
}

[Serializable]
public class POI
{
	public POI( Vector3 position, float size )
	{
		this.Position = position;
		this.Size = size;
	}
	public Vector3 Position;
	public float Size;
	public string Name = "GIVE ME A NAME!";
}
