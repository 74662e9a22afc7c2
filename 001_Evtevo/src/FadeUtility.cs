using System.Collections;
using UnityEngine;

/// <summary>
/// Full-screen fade: the alpha of the fade panel (its own UIPanel, or the one tagged "PanelFade")
/// runs to 1 (FadeOut, in the given colour) or to 0 (FadeIn) in unscaled time.
/// </summary>
public class FadeUtility : Singleton<FadeUtility>
{
	[SerializeField]
	private UIPanel _panel;

	private float _alpha;

	protected override void Awake()
	{
		base.Awake();
		if (_panel == null)
		{
			_panel = GetComponent<UIPanel>();
		}
		if (_panel == null)
		{
			GameObject panelObject = GameObject.FindGameObjectWithTag("PanelFade");
			_panel = panelObject != null ? panelObject.GetComponent<UIPanel>() : null;
		}
		if (_panel != null)
		{
			_alpha = _panel.alpha;
		}
	}

	public void FadeOut(Color color, float time)
	{
		SetColor(color);
		StartFade(1f, time);
	}

	public void FadeOutInstant(Color color)
	{
		SetColor(color);
		StartFade(1f, 0f);
	}

	public void FadeIn(float time)
	{
		StartFade(0f, time);
	}

	private void SetColor(Color color)
	{
		UISprite sprite = _panel != null ? _panel.GetComponentInChildren<UISprite>() : null;
		if (sprite != null)
		{
			sprite.color = color;
		}
	}

	private void StartFade(float to, float time)
	{
		StopAllCoroutines();
		if (time <= 0f)
		{
			SetAlpha(to);
			return;
		}
		StartCoroutine(DoFade(_alpha, to, time));
	}

	private IEnumerator DoFade(float from, float to, float time)
	{
		float elapsed = 0f;
		while (elapsed < time)
		{
			SetAlpha(Mathf.Lerp(from, to, elapsed / time));
			yield return null;
			elapsed += Time.unscaledDeltaTime;
		}
		SetAlpha(to);
	}

	private void SetAlpha(float alpha)
	{
		_alpha = alpha;
		if (_panel != null)
		{
			_panel.alpha = alpha;
		}
	}
}
