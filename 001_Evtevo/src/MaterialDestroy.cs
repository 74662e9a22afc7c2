/*
 * Destroys the referenced material when this object is destroyed.
 */
using UnityEngine;

public class MaterialDestroy : MonoBehaviour
{
	public Material MaterialToDestroy;

	private void OnDestroy()
	{
		UnityEngine.Object.Destroy(MaterialToDestroy);
	}
}
