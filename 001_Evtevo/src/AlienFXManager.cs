/*
 * Turns gameplay events (hurt, beatpoint, snare jump, bullet, combo punch and miss, heal) into a
 * coloured light transition with its own fade time. Only one transition is active at a time, and a
 * new request replaces it only at equal or higher priority. Colours and fade times come from the
 * inspector. Hurt is requested at priority 10 and every other event at 1, so the others cannot
 * displace an active hurt transition. Start fixes the normal colour's alpha, reads the player's
 * maximum health and removes this component when no _alienFX is held.
 */
using System;
using UnityEngine;

public class AlienFXManager : Singleton<AlienFXManager>
{

    [SerializeField]
    private AudioTrack _bassTrack;

    [SerializeField]
    private AudioTrack _bassTrackTutorial;

    [SerializeField]
    private AudioTrack _bassTrackBeatmobile;

    [SerializeField]
    private AudioTrack _snareTrack;

    [SerializeField]
    private AudioTrack _snareTrackTutorial;

    [SerializeField]
    private AudioTrack _bassMechanicTrack;

    [SerializeField]
    private AudioTrack _parasiteTrack;

    [SerializeField, Range(0, 1)]
    private float _minAlpha = 0.6f;

    [SerializeField]
    private float _bassFadeOutTime = 0.3f;

    [SerializeField]
    private Color _normalColor = new Color(0.1f, 0.9f, 0.9f); //turkis

    [SerializeField, Range(0, 1)]
    private float _damageFadeToAlpha = 0.5f;

    [SerializeField]
    private Color _hurtColor = new Color(1f, 0f, 0f); //red

    [SerializeField]
    private float _hurtFadeOutTime = 1.5f;

    [SerializeField]
    private Color _beatpointColor = new Color(1f, 0.4f, 1f); //pink

    [SerializeField]
    private float _beatpointFadeOutTime = 1f;

    [SerializeField]
    private Color _parasiteColor = new Color(0f, 0.3f, 1f); //royalblue

    [SerializeField]
    private float _parasiteFadeOutTime = 0.3f;

    [SerializeField]
    private Color _snareColor = new Color(0f, 0.3f, 1f); //royalblue

    [SerializeField]
    private float _snareFadeOutTime = 0.3f;

    [SerializeField]
    private Color _snareJumpColor = new Color(0f, 0.3f, 1f); //royalblue

    [SerializeField]
    private float _snareJumpFadeOutTime = 0.3f;

    [SerializeField]
    private Color _bulletColor = new Color(0f, 0.3f, 1f); //royalblue

    [SerializeField]
    private float _bulletFadeOutTime = 1f;

    [SerializeField]
    private Color _comboPunchColor = new Color(0f, 0.3f, 1f); //royalblue

    [SerializeField]
    private float _comboPunchFadeOutTime = 1f;

	[SerializeField]
	private Color _comboMissColor = new Color(0f, 0.3f, 1f); //royalblue

	[SerializeField]
	private float _comboMissFadeOutTime = 1f;
	
	[SerializeField]
    private Color _healColor = new Color(0f, 0.3f, 1f); //royalblue

    [SerializeField]
    private float _healFadeOutTime = 1f;

    private AlienFX _alienFX;

    /// <summary>
    /// Current light transition; null until the first effect request.
    /// </summary>
    private LightTransitionHolder _activeTransition;

    private float _maxHitpoints;

    void Start()
    {
        // The inspector alpha of _normalColor is overwritten here by _minAlpha.
        _normalColor.a = _minAlpha;

        _maxHitpoints = PlayerInteractions.Instance.MaxHealthPoints;

        // Destroy(this) removes only this component, not its GameObject.
        if (_alienFX == null)
        {
            Destroy(this);
        }
    }

    public void DoHurt()
    {
        // Example: after a hurt (priority 10), a heal request (1) is ignored, while a hurt
        // arriving during a heal transition replaces it.
        SetLightEffect(10, _hurtColor, _hurtFadeOutTime);
    }

    public void DoBeatpoint()
    {
        SetLightEffect(1, _beatpointColor, _beatpointFadeOutTime);
    }

    public void DoSnareJump()
    {
        SetLightEffect(1, _snareJumpColor, _snareJumpFadeOutTime);
    }

    public void DoBullet()
    {
        SetLightEffect(1, _bulletColor, _bulletFadeOutTime);
    }

    public void DoComboPunch()
    {
        SetLightEffect(1, _comboPunchColor, _comboPunchFadeOutTime);
    }

    public void DoHeal()
    {
        SetLightEffect(1, _healColor, _healFadeOutTime);
    }

    private void SetLightEffect(int priority, Color color, float fadeTime)
    {
        // The comparison is >=, so an equal-priority request restarts the transition with its own
        // colour and fade time.
        if (_activeTransition == null || priority >= _activeTransition.Priority)
        {
            _activeTransition = new LightTransitionHolder(color, priority, fadeTime);
        }
    }

    public void DoComboMiss()
    {
        SetLightEffect(1, _comboMissColor, _comboMissFadeOutTime);
    }

    /// <summary>
    /// Holds one transition's colour, its priority, its total fade time and the time elapsed so
    /// far, which starts at 0.
    /// </summary>
    private class LightTransitionHolder
    {
        public Color Color;
        public int Priority;
        public float TimeElapsed = 0;
        public float TotalTime;

        public LightTransitionHolder(Color color, int priority, float totalTime)
        {
            Color = color;
            Priority = priority;
            TotalTime = totalTime;
        }
    }
}
