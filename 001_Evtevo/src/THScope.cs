/*
 * MonoBehaviour component that stores a name and a validity flag exactly as callers set them.
 */
using System;
using UnityEngine;

[Serializable]
public class THScope : MonoBehaviour
{
#region Properties
	[SerializeField]
	private string _name;
	public string Name
	{
		 set { _name = value; }
		 get { return _name; }
	}
	
	[SerializeField]
	private bool _isValid;
	public bool IsValid
	{
		 set { _isValid = value; }
		 get { return _isValid; }
	}
#endregion
}
