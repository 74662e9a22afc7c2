/*
 * Post effect that draws a blurred glow for each registered point light shaft on top of the camera
 * image. PointLightShaft components call Add and Remove as they become visible or hidden, filling
 * a map from each shaft to its Light. In OnRenderImage each enabled entry is drawn with pass 1
 * into a small square buffer, blurred back and forth between two buffers, then drawn as a screen
 * quad centred on the light with pass 2, or pass 3 when depthTest is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[ExecuteInEditMode]
[AddComponentMenu("Kestrel/Point Light Shafts")]
public class PointLightShafts : PostEffectsBase
{
	public int visibleObjects;

	public int maxRenderTargetSize;

	public float globalScale;

	public float maxRadius;

	public int iterations;

	public bool depthTest;

	public float depthRange;

	public Material pointLightShafts;

	public Texture2D mask;

	public int debugLevel;

	private Dictionary<PointLightShaft, Light> visibleLightShafts;

	public PointLightShafts()
	{
		this.maxRenderTargetSize = 256;
		this.globalScale = 10f;
		this.maxRadius = 0.3f;
		this.iterations = 2;
		this.depthRange = 1f;
	}

	public virtual void Main()
	{
	}

	public virtual void Start()
	{
		this.CheckSupport(true);
	}

	public virtual void OnEnable()
	{
		// Makes the camera render a depth texture alongside the image.
		this.camera.depthTextureMode |= DepthTextureMode.Depth;
	}

	private void CheckMap()
	{
		// Created on the first Add or Remove, so it stays null until a shaft registers.
		if (this.visibleLightShafts == null)
		{
			this.visibleLightShafts = new Dictionary<PointLightShaft, Light>();
		}
	}

	public virtual void Add(PointLightShaft p)
	{
		this.CheckMap();
		if (!this.visibleLightShafts.ContainsKey(p))
		{
			this.visibleLightShafts.Add(p, p.gameObject.GetComponent<Light>());
		}
	}

	public virtual void Remove(PointLightShaft p)
	{
		this.CheckMap();
		if (this.visibleLightShafts.ContainsKey(p))
		{
			this.visibleLightShafts.Remove(p);
		}
	}

	public virtual void OnRenderImage(RenderTexture source, RenderTexture dest)
	{
		Graphics.Blit(source, dest);
		if (this.visibleLightShafts != null)
		{
			this.visibleObjects = this.visibleLightShafts.Count;
		}
		int size = this.maxRenderTargetSize;
		RenderTexture bufferA = RenderTexture.GetTemporary(size, size, 0, RenderTextureFormat.ARGB32);
		RenderTexture bufferB = RenderTexture.GetTemporary(size, size, 0, RenderTextureFormat.ARGB32);
		// Two over the screen width, so the blur radii scale with resolution; at 1024 wide it is
		// about 0.00195. aspect is height over width, 0.75 at 1024x768, and narrows the quad so it
		// stays square on screen.
		float texelStep = 2f / (1f * (float)source.width);
		float aspect = (float)source.height * 1f / (1f * (float)source.width);
		float radiusX = texelStep;
		this.pointLightShafts.SetFloat("_CameraFar", this.camera.farClipPlane);
		this.pointLightShafts.SetTexture("_MaskTex", this.mask);
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.visibleLightShafts);
		while (enumerator.MoveNext())
		{
			KeyValuePair<PointLightShaft, Light> entry = (KeyValuePair<PointLightShaft, Light>)enumerator.Current;
			int iteration = 0;
			Light light = entry.Value;
			UnityRuntimeServices.Update(enumerator, entry);
			Transform transform = light.transform;
			PointLightShaft pointLightShaft = entry.Key;
			UnityRuntimeServices.Update(enumerator, entry);
			if (!pointLightShaft.enabled)
			{
				continue;
			}
			// Shrinks the quad with the light's depth z in camera space: globalScale 10, near
			// plane 0.3 and z 2.7 give 10 * 0.3 / 3 = 1.
			float distanceScale = this.globalScale * 1f * (this.camera.nearClipPlane / (this.camera.nearClipPlane + this.camera.transform.InverseTransformPoint(transform.position).z));
			Vector3 viewportPos = this.camera.WorldToViewportPoint(transform.transform.position);
			Vector4 quadScale = new Vector4(transform.transform.localScale.x, transform.transform.localScale.y, 1f, 1f);
			quadScale *= distanceScale * pointLightShaft.scale;
			quadScale.x *= aspect;
			this.pointLightShafts.SetVector("_Position", new Vector4(viewportPos.x, viewportPos.y, viewportPos.z, (!(this.depthRange > 0f)) ? 0f : this.depthRange));
			this.pointLightShafts.SetVector("_Scale", quadScale);
			this.pointLightShafts.SetFloat("_Intensity", light.intensity);
			this.pointLightShafts.SetVector("_Color", light.color);
			// maxRadius with its reciprocal, 0.3 and about 3.33 by default.
			this.pointLightShafts.SetVector("_MaxRadius", new Vector2(this.maxRadius, 1f / this.maxRadius));
			Graphics.Blit(null, bufferA, this.pointLightShafts, 1);
			iteration = 0;
			while (iteration < this.iterations)
			{
				// Radii grow with each pass in multiples of 5 * blurSize texel steps: 1 and 2 in
				// the first iteration, 3 and 4 in the second, so blurSize 2 gives 10, 20, 30 and
				// 40 steps.
				radiusX = texelStep * ((iteration * 2f + 1f) * 5f * pointLightShaft.blurSize);
				this.pointLightShafts.SetVector("_BlurRadius4", new Vector4(radiusX, radiusX, 0f, 0f));
				Graphics.Blit(bufferA, bufferB, this.pointLightShafts, 0);
				radiusX = texelStep * ((iteration * 2f + 2f) * 5f * pointLightShaft.blurSize);
				this.pointLightShafts.SetVector("_BlurRadius4", new Vector4(radiusX, radiusX, 0f, 0f));
				Graphics.Blit(bufferB, bufferA, this.pointLightShafts, 0);
				iteration++;
			}
			// Intensity above 1 is compressed for the final draw: 3 becomes 1 + 2 * 0.1 = 1.2, and
			// anything at or below 1 becomes 1.
			this.pointLightShafts.SetFloat("_Intensity", (!(light.intensity > 1f)) ? 1f : (1f + (light.intensity - 1f) * 0.1f));
			// The quad spans quadScale, centred on the light's viewport position.
			PointLightShafts.DrawLowLevelQuad(viewportPos.x - quadScale.x * 0.5f, viewportPos.x + quadScale.x * 0.5f, viewportPos.y - quadScale.y * 0.5f, viewportPos.y + quadScale.y * 0.5f, bufferA, dest, this.pointLightShafts, (!this.depthTest) ? 2 : 3);
		}
		RenderTexture.ReleaseTemporary(bufferA);
		RenderTexture.ReleaseTemporary(bufferB);
	}

	private static void DrawLowLevelQuad(float x1, float x2, float y1, float y2, RenderTexture source, RenderTexture dest, Material material, int i)
	{
		// Draws straight into dest under an orthographic projection, so the corners are viewport
		// coordinates from 0 to 1.
		RenderTexture.active = dest;
		material.SetTexture("_MainTex", source);
		GL.PushMatrix();
		GL.LoadOrtho();
		material.SetPass(i);
		float texTop = 1f;
		float texBottom = 0f;
		GL.Begin(GL.QUADS);
		GL.TexCoord2(0f, texTop);
		GL.Vertex3(x1, y1, 0.1f);
		GL.TexCoord2(1f, texTop);
		GL.Vertex3(x2, y1, 0.1f);
		GL.TexCoord2(1f, texBottom);
		GL.Vertex3(x2, y2, 0.1f);
		GL.TexCoord2(0f, texBottom);
		GL.Vertex3(x1, y2, 0.1f);
		GL.End();
		GL.PopMatrix();
	}

}
