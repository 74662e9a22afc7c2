/*
 * A serializable holder of Condition and Transform arrays plus a camera-rotation flag, with no
 * behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class ConditionsTransforms
{
	#region Inspector

	[SerializeField]
	public Condition[] Conditions;

	[SerializeField]
	public bool AlsoRotateCamera;

	[SerializeField]
	public Transform[] Transforms;

	#endregion
}
