/*
 * Abstract ScriptableObject base that lazily gives each asset a serialized long id and caches its
 * string form. Subclasses name a data subfolder.
 */
using System;
using UnityEngine;

public abstract class THAsset : ScriptableObject
{
	[SerializeField, HideInInspector]
	private long _id;

	[SerializeField, HideInInspector]
	private string _idAsString;

	private static long _lastIssuedId = long.MinValue;

	public long Id
	{
	    get
	    {
	        // Zero marks an unassigned id. The new id comes from the current time's binary form.
	        if (_id == 0)
	        {
	            long newId = DateTime.Now.ToBinary();
	            // A second id requested within the same clock tick becomes the last id plus one,
	            // so ids issued in one run keep increasing.
	            if (newId <= _lastIssuedId)
	            {
	                newId = _lastIssuedId + 1;
	            }
	            _lastIssuedId = newId;
	            _id = newId;
	        }
	        return _id;
	    }
	}

	public string IdAsString
	{
	    get
	    {
	        if (_idAsString == null || _idAsString.Equals(string.Empty))
	        {
	            _idAsString = Id.ToString();
	        }
	        return _idAsString;
	    }
	}



	public abstract string GetDataSubFolder();

	

	
	public void OnDrawGizmosSelected()
	{
	}
}
