/*
 * Fades the alpha of a set of renderers between two values over a time that subclasses supply.
 * Trigger copies each renderer's material once, then restarts the PerformFade coroutine. The
 * coroutine moves _alpha along the fade, and Update writes that alpha into each material every
 * frame while a fade runs. Copied materials are destroyed when the component is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using Evtevo.TriggerSystem;
using UnityEngine;

public abstract class FadeBase : Action
{
    [SerializeField]
    protected float _toAlpha = 1;
    [SerializeField]
    protected Renderer[] _renderers;
    [SerializeField]
    protected float _fromAlpha;

    /// <summary>
    /// Set by Trigger and cleared at the end of the fade or by Abort; Update writes alpha only
    /// while it is true.
    /// </summary>
    protected bool _inProgress = false;
    /// <summary>
    /// If assigned, called once a fade runs to completion; Abort skips it.
    /// </summary>
    protected System.Action _onFinished;
    private float _alpha;
    /// <summary>
    /// Reading Renderer.material creates a per-renderer material copy, and these copies are
    /// destroyed in OnDestroy.
    /// </summary>
    private List<Material> _materialsToDelete;

    private void Awake()
    {
        _alpha = _fromAlpha;
    }

    private void Reset()
    {
        // The editor default is this object's own renderer.
        _renderers = new Renderer[] { renderer };
    }

    private void OnDestroy()
    {
        if (_materialsToDelete != null)
            foreach (var material in _materialsToDelete)
            {
                Destroy(material);
            }
    }

    public override void Trigger(EventData data = null)
    {
        _inProgress = true;
        // The material copies are collected only on the first trigger.
        if (_materialsToDelete == null)
        {
            _materialsToDelete = new List<Material>();
            for (int i = 0; i < _renderers.Length; i++)
            {
                var renderer = _renderers[i];
                _materialsToDelete.Add(renderer.material);
            }
        }

        // Stops any running fade, so a new trigger restarts from _fromAlpha and not from the
        // current alpha.
        StopCoroutine("PerformFade");
        // The string form of StartCoroutine takes only one argument, so the three values are
        // packed into a PerformFadeParams.
        StartCoroutine("PerformFade", new PerformFadeParams(_fromAlpha, _toAlpha, GetFadeTime()));
    }

    /// <summary>
    /// Freezes alpha at its current value; the colour is not restored.
    /// </summary>
    protected void Abort()
    {
        _inProgress = false;
        StopCoroutine("PerformFade");
    }

    private IEnumerator PerformFade(PerformFadeParams performFadeParams)
    {
        float f = 0.0f;
        // Example: a 2-second fade gives rate 0.5, so at 60 fps f grows by about 0.0083 a frame
        // and ends after about 120 frames.
        var rate = 1.0f / performFadeParams.Time;

        while (f < 1.0f)
        {
            f += Time.deltaTime * rate;
            // Mathf.Lerp clamps f, so the final step lands exactly on To even when f passes 1.
            _alpha = Mathf.Lerp(performFadeParams.From, performFadeParams.To, f);
            yield return null;
        }

        // Cleared only after the yield, so Update has already written the final alpha once.
        _inProgress = false;

        if (_onFinished != null)
        {
            _onFinished();
        }
    }

    public virtual void Update()
    {
        if (_inProgress)
        {
            for (int i = 0; i < _renderers.Length; i++)
            {
                var renderer = _renderers[i];
                // Keeps the material's RGB and replaces only its alpha.
                renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, _alpha);
            }
        }
    }

    protected abstract float GetFadeTime();

    /// <summary>
    /// Carries the start alpha, end alpha and duration into the coroutine.
    /// </summary>
    public class PerformFadeParams
    {
        private float _from;
        private float _to;
        private float _time;

        public PerformFadeParams(float from, float to, float time)
        {
            this._from = from;
            this._to = to;
            this._time = time;
        }

        public float From
        {
            get { return _from; }
        }

        public float Time
        {
            get { return _time; }
        }

        public float To
        {
            get { return _to; }
        }
    }
}
