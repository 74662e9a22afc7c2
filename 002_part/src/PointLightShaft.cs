/*
 * Turns a Light into a shaft source: at Start it gives the object a renderer with no materials and
 * switches the Light off, then registers itself with the PointLightShafts effect on the main
 * camera while visible and unregisters when hidden or destroyed.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[RequireComponent(typeof(Light))]
[ExecuteInEditMode]
[AddComponentMenu("Kestrel/Point Light Shaft Render")]
public class PointLightShaft : MonoBehaviour
{
	public float blurSize;

	public float scale;

	public PointLightShaft()
	{
		this.blurSize = 2f;
		this.scale = 1f;
	}

	public virtual void Main()
	{
	}

	private void Prepare()
	{
		// Visibility callbacks only fire for objects that have a renderer, so one is added if
		// missing.
		if (!this.renderer)
		{
			this.gameObject.AddComponent(typeof(MeshRenderer));
		}
		this.renderer.receiveShadows = false;
		Material[] materials = (Material[])new UnityScript.Lang.Array().ToBuiltin(typeof(Material));
		this.renderer.materials = materials;
		this.light.enabled = false;
	}

	public virtual void Start()
	{
		this.Prepare();
	}

	public virtual void OnBecameVisible()
	{
		if (!Camera.main)
		{
			return;
		}
		PointLightShafts lightShafts = Camera.main.GetComponent<PointLightShafts>();
		if (lightShafts)
		{
			lightShafts.Add(this);
			Debug.Log("Added point light shaft!");
		}
	}

	public virtual void OnBecameInvisible()
	{
		if (!Camera.main)
		{
			return;
		}
		PointLightShafts lightShafts = Camera.main.GetComponent<PointLightShafts>();
		if (lightShafts)
		{
			lightShafts.Remove(this);
		}
	}

	public virtual void OnDestroy()
	{
		this.OnBecameInvisible();
	}

}
