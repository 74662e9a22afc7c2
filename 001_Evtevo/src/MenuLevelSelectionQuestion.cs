/*
 * Switches a level-selection screen into a yes/no warning. Clicking this object or the chapter
 * button disables the left-side colliders and enables the yes and no colliders. It also fades out
 * the background widgets and the current level background, and shows the warning widgets. The no
 * button reverses this and re-enables the back button's cancel script after a delay. Target alphas
 * are the values the widgets had on Awake, and handlers are subscribed on enable and removed on
 * disable.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuLevelSelectionQuestion : MonoBehaviour
{
    [SerializeField]
    private UIButton _buttonLevel;
    [SerializeField]
    private UIButton _buttonChapter;
    [SerializeField]
    private UIButton _buttonNo;
    [SerializeField]
    private UIButton _buttonYes;
    [SerializeField]
    private UIButton _buttonBack;
	[SerializeField]
	private MenuLevelBackground _levelBackground;
    [SerializeField]
    private UIWidget[] _backgroundWidgets;
    [SerializeField]
    private UIWidget[] _warningWidgets;
	[SerializeField]
	private UIWidget _warningDLC;
	[SerializeField]
	private SendOnClickOnCancel _buttonBackCancelScript;
    [SerializeField]
    private Collider _colliderButtonYes;
    [SerializeField]
    private Collider _colliderButtonNo;

    private Color _defaultColor;
	
	/// <summary>
	/// Holds the alpha each widget had at Awake. A widget listed twice, or in both arrays, makes
	/// Add throw.
	/// </summary>
	private Dictionary<UIWidget, float> _widgetsAlpha = new Dictionary<UIWidget, float>();
    private List<Collider> _collidersLeftButtons = new List<Collider>();
    private List<Collider> _collidersWarningButtons = new List<Collider>(); 
	
	private void Awake()
	{
		foreach (UIWidget widget in _backgroundWidgets)
		{
			_widgetsAlpha.Add(widget, widget.alpha);
		}
		
		foreach (UIWidget widget in _warningWidgets)
		{
			_widgetsAlpha.Add(widget, widget.alpha);
		}
		_widgetsAlpha.Add(_warningDLC, _warningDLC.alpha);
		
		_defaultColor = _buttonNo.defaultColor;

        _collidersLeftButtons.AddRange(_buttonLevel.gameObject.GetComponentsInChildren<Collider>());
        _collidersLeftButtons.AddRange(_buttonChapter.gameObject.GetComponentsInChildren<Collider>());
        // Includes the colliders under this object itself, so it cannot be clicked again while the
        // warning is shown.
        _collidersLeftButtons.AddRange(gameObject.GetComponentsInChildren<Collider>());
        _collidersLeftButtons.AddRange(_buttonBack.gameObject.GetComponentsInChildren<Collider>());

        _collidersWarningButtons.Add(_colliderButtonYes);
        _collidersWarningButtons.Add(_colliderButtonNo);
	}

    private void OnEnable()
    {
        UIEventListener.Get(_buttonNo.gameObject).onClick += ButtonNoOnClick;
        UIEventListener.Get(_buttonChapter.gameObject).onClick += ButtonChapterOnClick;

        UICamera eventCamera = UICamera.eventHandler;
        if (eventCamera != null)
        {
            eventCamera.CancelPressed += OnCancelPressed;
        }

        foreach (UIWidget widget in _warningWidgets)
        {
            widget.alpha = 0;
        }
        _warningDLC.alpha = 0;

        // After 0.2 seconds, restores the yes and no default colours captured on Awake.
        this.DelayExec(0.2f, () => { SetDefaultColor(); });

        // The yes and no colliders start disabled, through a zero-delay DelayExec, until OnClick
        // shows the warning.
        this.DelayExec(0.0f, () => { EnableColliders(_collidersWarningButtons.ToArray(), false); });
    }

    private void EnableColliders(Collider[] colliders, bool state)
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = state;
        }
    }

	private void OnDisable()
	{
        UICamera eventCamera = UICamera.eventHandler;
        if (eventCamera != null)
        {
            eventCamera.CancelPressed -= OnCancelPressed;
        }
	

        UIEventListener.Get(_buttonNo.gameObject).onClick -= ButtonNoOnClick;
        UIEventListener.Get(_buttonChapter.gameObject).onClick -= ButtonChapterOnClick;
	}



    void OnClick()
    {
        EnableColliders(_collidersWarningButtons.ToArray(), true);
        EnableColliders(_collidersLeftButtons.ToArray(), false);

		// Turning off the back button's cancel script keeps cancel from acting while the warning
		// is open. ButtonNoOnClick turns it back on 0.3 seconds later.
		_buttonBackCancelScript.Enabled = false;
        _buttonChapter.OnHover(false);
        _levelBackground.HideCurrentBackground();

        foreach (var widget in _backgroundWidgets)
        {
            TweenAlpha.Begin(widget.gameObject, 0.2f, 0.0f);
        }

        foreach (var widget in _warningWidgets)
        {
            float targetAlpha = _widgetsAlpha[widget];
            // A zero-duration tween sets each warning widget straight to its stored alpha, while
            // the backgrounds fade over 0.2 seconds.
            TweenAlpha.Begin(widget.gameObject, 0.0f, targetAlpha);
        }

        this.DelayExec(0.1f, () =>
            {
                _buttonNo.GetComponentInChildren<Ngui.UILabel>().alpha = 1.0f;
            });
    }

    void SetDefaultColor()
    {
        _buttonNo.defaultColor = _defaultColor;
        _buttonYes.defaultColor = _defaultColor;
    }

    /// <summary>
    /// Subscribed to the camera's cancel event, but the body is empty, so cancel presses do nothing
    /// here.
    /// </summary>
    void OnCancelPressed()
    {
    }

    void ButtonNoOnClick(GameObject go)
    {
        EnableColliders(_collidersWarningButtons.ToArray(), false);
        EnableColliders(_collidersLeftButtons.ToArray(), true);

        this.DelayExec(0.3f, () => { _buttonBackCancelScript.Enabled = true; });

        _levelBackground.ShowCurrentBackground();
        foreach (var widget in _backgroundWidgets)
        {
			float targetAlpha = _widgetsAlpha[widget];
            TweenAlpha.Begin(widget.gameObject, 0.2f, targetAlpha);
        }
        
        foreach (var widget in _warningWidgets)
        {
            TweenAlpha.Begin(widget.gameObject, 0.2f, 0.0f);
        }

		// Also fades out the DLC warning, which OnEnable set to zero and OnClick does not change.
		TweenAlpha.Begin(_warningDLC.gameObject, 0.2f, 0.0f);
    }

    void ButtonChapterOnClick(GameObject go)
    {
        OnClick();
    }
}
