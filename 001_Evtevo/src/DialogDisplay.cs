/*
 * Lays out and animates one NGUI dialog box. ShowText applies the language's label scale and
 * localizes the string. It then resizes the container so the padding around the text stays the
 * same, plays the container tweens and, on request, builds the input prompt and a portrait. It
 * records the fade time and the label's original line width, which ShowTextInstant reuses to swap
 * in a later string. A HUD camera registered with TouchRaycastManager is removed again in
 * OnDisable.
 */
using Ngui;
using UnityEngine;

public class DialogDisplay : MonoBehaviour
{
    [SerializeField]
    private UILocalize _labelLocalizer;

    [SerializeField]
    private Transform _container;

    [SerializeField]
    private AnimationCurve _scaleAnimCurveScroll;

    [SerializeField]
    private AnimationCurve _scaleAnimCurvePortrait;

    [SerializeField]
    private AnimationCurve _scaleAnimCurveResize;

    [SerializeField]
    private GameObject _headPrefab;

    [SerializeField]
    private GameObject _inputButtonPrefab;

    [SerializeField]
    private ParticleSystem _hideParticleSystemPrefab;

    [SerializeField]
    private ParticleSystem _hideParticleSystemPrefabOrthographic;

    [SerializeField]
    private AudioEffect _onOpen;

    [SerializeField]
    private AudioEffect _onClose;

    [SerializeField]
    private AudioEffect _onResize;

    private UILabel _inputLabel;

    private Transform _inputButtonSpriteHolder;

    private float _fadeInTime;
    
    /// <summary>
    /// Line width as it was before ShowText may set it to 0, so ShowTextInstant can restore
    /// wrapping.
    /// </summary>
    private int _lineWidth;

    /// <summary>
    /// Horizontal padding of the key background around the input label, reapplied by
    /// SetInputButtonStuff to any label width.
    /// </summary>
    private float _inputButtonScaleDif;

    private UISprite _inputButtonKeyboardBg;

    private bool _inputActivated;

    private Camera _hudCamera;

    public bool Hiding { get; set; }

    public AudioEffect OnClose
    {
        get { return _onClose; }
    }

    public AudioEffect OnOpen
    {
        get { return _onOpen; }
    }

    public AudioEffect OnResize
    {
        get { return _onResize; }
    }

    private void OnDisable ()
    {
        // Mirrors ShowText, which registers the camera only when input was requested and a camera
        // was found.
        if (_inputActivated && _hudCamera != null)
        {
            TouchRaycastManager.Instance.HudCameras.Remove(_hudCamera);
        }
    }

    /// <summary>
    /// Swaps the text of a display that already ran ShowText, tweening the container to the new
    /// size. Before ShowText, _lineWidth and _fadeInTime are still zero.
    /// </summary>
    public void ShowTextInstant (string dialogStringId)
    {
        UILabel label = _labelLocalizer.GetComponent<UILabel>();

        if (_container != null)
        {
            // diff1 and diff2 are the container's width and height minus the label's, taken before
            // the text changes, so adding them to the new label size keeps the padding. Example:
            // container 300 wide around a 250-wide label gives diff1 = 50, so a new 400-wide label
            // asks for 450, divided by the parent's y scale for local scale.
            float labelWidthNow = label.relativeSize.x * label.transform.localScale.x;
            float containerInstanceWidth1 = _container.transform.localScale.x * _container.parent.localScale.y;
            float diff1 = containerInstanceWidth1 - labelWidthNow;
            float labelHeightNow = label.relativeSize.y * label.transform.localScale.y;
            float containerInstanceHeight1 = _container.transform.localScale.y * _container.parent.localScale.y;
            float diff2 = containerInstanceHeight1 - labelHeightNow;

            // Restores the recorded wrap width, since an earlier single-line text may have left
            // lineWidth at 0.
            label.lineWidth = _lineWidth;

            if (label.lineWidth > 0)
            {
                _labelLocalizer.key = dialogStringId;
                _labelLocalizer.Localize();

                if (!label.processedText.Contains("\n"))
                {
                    // Redo to avoid padding
                    label.lineWidth = 0;
                    // Localizing again with lineWidth 0 re-measures the label at its natural
                    // width, so a short line shrinks the box rather than keeping the full wrap
                    // width.
                    _labelLocalizer.Localize();
                    labelHeightNow = label.relativeSize.y * label.transform.localScale.y;
                    labelWidthNow = label.relativeSize.x * label.transform.localScale.x;

                    Vector3 vec = _container.transform.localScale;
                    vec.x = (labelWidthNow + diff1) / _container.parent.localScale.y;
                    vec.y = (labelHeightNow + diff2) / _container.parent.localScale.y;
                    TweenScale.Begin(_container.gameObject, _fadeInTime, vec).animationCurve = _scaleAnimCurveResize;
                }
                else
                {
                    labelHeightNow = label.relativeSize.y * label.transform.localScale.y;
                    labelWidthNow = label.relativeSize.x * label.transform.localScale.x;

                    Vector3 vec = _container.transform.localScale;
                    vec.x = (labelWidthNow + diff1) / _container.parent.localScale.y;
                    vec.y = (labelHeightNow + diff2) / _container.parent.localScale.y;
                    TweenScale.Begin(_container.gameObject, _fadeInTime, vec).animationCurve = _scaleAnimCurveResize;
                }
            }
            else
            {                
                _labelLocalizer.key = dialogStringId;
                _labelLocalizer.Localize();

                labelWidthNow = label.relativeSize.x * label.transform.localScale.x;
                labelHeightNow = label.relativeSize.y * label.transform.localScale.y;

                Vector3 vec = _container.transform.localScale;
                vec.x = (labelWidthNow + diff1) / _container.parent.localScale.y;
                vec.y = (labelHeightNow + diff2) / _container.parent.localScale.y;
                TweenScale.Begin(_container.gameObject, _fadeInTime, vec).animationCurve = _scaleAnimCurveResize;
            }

            // The label fades in over the second half of the fade time while the resize runs for
            // all of it: with a fade time of 1, the fade starts at 0.5 and lasts 0.5.
            _labelLocalizer.GetComponent<UIWidget>().alpha = 0f;
            TweenAlpha tween = TweenAlpha.Begin(_labelLocalizer.gameObject, _fadeInTime / 2f, 1f);
            tween.delay = _fadeInTime / 2f;
        }
        else
        {
            _labelLocalizer.key = dialogStringId;
            _labelLocalizer.Localize();
        }
    }
    /// <summary>
    /// A negative portraitIndex skips the portrait. inputDelay only delays the prompt's tweens.
    /// </summary>
    public void ShowText (string dialogStringId, bool inputActivated, float inputDelay, float fadeInTime, int portraitIndex)
    {
        _fadeInTime = fadeInTime;
        UILabel label = _labelLocalizer.GetComponent<UILabel>();

        // Scaling happens before any measurement, so the padding below is computed at the
        // language's scaled size.
        if (LanguageFontSwitcher.LanguageDataDict.ContainsKey(Localization.instance.currentLanguage))
        {
            float scale = LanguageFontSwitcher.LanguageDataDict[Localization.instance.currentLanguage].Scale;
            label.transform.localScale = new Vector3(label.transform.localScale.x * scale, label.transform.localScale.y * scale, 1f);
        }

        _lineWidth = label.lineWidth;

        if (_container != null)
        {
            // Both tweens are optional. Any that exist get the scroll curve now, then fadeInTime
            // as duration and a forward play at the end.
            TweenScale containerTween = _container.GetComponent<TweenScale>();
            TweenScale modularTween = _labelLocalizer.transform.parent.GetComponent<TweenScale>();
            if (containerTween != null)
            {
                containerTween.animationCurve = _scaleAnimCurveScroll;
            }
            if (modularTween != null)
            {
                modularTween.animationCurve = _scaleAnimCurveScroll;
            }
            float labelWidthNow = label.relativeSize.x * label.transform.localScale.x;
            float containerInstanceWidth1 = _container.transform.localScale.x * _container.parent.localScale.y;
            float diff1 = containerInstanceWidth1 - labelWidthNow;

            if (label.lineWidth > 0)
            {
                float labelHeightNow = label.relativeSize.y * label.transform.localScale.y;
                float containerInstanceHeight1 = _container.transform.localScale.y * _container.parent.localScale.y;
                float diff2 = containerInstanceHeight1 - labelHeightNow;

                _labelLocalizer.key = dialogStringId;
                _labelLocalizer.Localize();

                // A line break in the processed text means the string spans several lines at the
                // current width.
                bool longTextManual = label.processedText.Contains("\n");

                if (!longTextManual)
                {
                    // Redo to avoid padding
                    label.lineWidth = 0;
                    ModularResize(label, diff1, containerTween);
                }
                else
                {
                    // Multi-line text pins both tween y values to the height the new text needs
                    // and leaves the x values as set.
                    labelHeightNow = label.relativeSize.y * label.transform.localScale.y;
                    Vector3 vec = _container.transform.localScale;
                    vec.y = (labelHeightNow + diff2) / _container.parent.localScale.y;
                    if (containerTween != null)
                    {
                        containerTween.from.y = vec.y;
                        containerTween.to.y = vec.y;
                    }
                }
            }
            else
            {
                // Without a wrap width the label already sizes to its text. ModularResize does the
                // Localize call and fits the width.
                _labelLocalizer.key = dialogStringId;

                ModularResize(label, diff1, containerTween);
            }
            
            if (containerTween != null)
            {
                containerTween.duration = fadeInTime;
                containerTween.Play(true);
            }
            if (modularTween != null)
            {
                modularTween.duration = fadeInTime;
                modularTween.Play(true);
            }
        }
        else
        {
            _labelLocalizer.key = dialogStringId;
            _labelLocalizer.Localize();
        }

        _inputActivated = inputActivated;

        // The child collider is made touch-attackable only when input is wanted. Otherwise it is
        // destroyed.
        BoxCollider boxCollider = GetComponentInChildren<BoxCollider>();

        if (inputActivated)
        {
            boxCollider.gameObject.AddComponent<TouchAttack>();

            _hudCamera = UnityUtils.FindInParents<Camera>(gameObject);
            if (_hudCamera != null)
            {
                TouchRaycastManager.Instance.HudCameras.Add(_hudCamera);
            }

            _inputButtonSpriteHolder = ((GameObject)Instantiate(_inputButtonPrefab)).transform;
            _inputButtonSpriteHolder.parent = transform;
            _inputButtonSpriteHolder.localPosition = new Vector3(0, 0, -0.1f);
            _inputButtonSpriteHolder.localRotation = Quaternion.identity;

            _inputButtonKeyboardBg = _inputButtonSpriteHolder.GetComponentInChildren<UISprite>();

            Vector3 boxSize = boxCollider.size;

            // Without a HUD camera, the depth is divided by the collider's world z scale so that
            // its world depth stays 17.5. For example, a lossy z scale of 0.5 gives a local size
            // of 35.
            if (_hudCamera == null)
            {
                boxSize.z = 1000*(0.0175f/boxCollider.transform.lossyScale.z);
            }
            else
            {
                boxSize.z = 1f;
            }

            boxCollider.size = boxSize;
            
            if(InputDeviceManager.IsTouch)
            {
                //bigger font for touch
                Transform inputLabelTransform = _inputButtonSpriteHolder.GetComponentInChildren<UILabel>().transform;
                inputLabelTransform.localScale += new Vector3(10, 10, 10);
                inputLabelTransform.localPosition = new Vector3(-20.0f, 0.0f, 0.0f);
            }
            
            _inputButtonSpriteHolder.GetComponent<UIAnchor>().widgetContainer = _container.GetComponent<UIWidget>();

            _inputLabel = _inputButtonSpriteHolder.GetComponentInChildren<UILabel>();

            // Measured before the token localizer replaces the prefab's label text, so later label
            // widths can reuse this padding.
            float labelWidthNow = _inputLabel.relativeSize.x * _inputLabel.transform.localScale.x;
            float containerInstanceWidth1 = _inputButtonKeyboardBg.transform.localScale.x * _inputButtonKeyboardBg.transform.parent.localScale.x;
            _inputButtonScaleDif = containerInstanceWidth1 - labelWidthNow;

            UITokenLocalizer tokensLocalizer = _inputLabel.GetComponent<UITokenLocalizer>();

            tokensLocalizer.Localize();
            tokensLocalizer.ButtonDialogDisplay = this;

            SetInputButtonStuff();

            UITweener[] tweens = _inputButtonSpriteHolder.GetComponents<UITweener>();

            // Every prompt tween waits for inputDelay. Only TweenPanelsAlpha also takes fadeInTime
            // as duration.
            foreach (UITweener tween in tweens)
            {
                tween.delay = inputDelay;

                if (tween is TweenPanelsAlpha)
                {
                    tween.duration = fadeInTime;
                }
            }

            TweenTool.Play(_inputButtonSpriteHolder.gameObject, 5, true, true);
        }
        else
        {
            Destroy(boxCollider);
        }
        
        // Sits beside the container, anchored to it, and starts near zero scale so its TweenScale
        // grows it in after the container's fade.
        if (portraitIndex >= 0)
        {
            Transform portrait = ((GameObject)Instantiate(_headPrefab)).transform;
            portrait.parent = _container.parent;
            portrait.localPosition = Vector3.zero;
            portrait.localRotation = Quaternion.identity;
            portrait.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);

            portrait.GetComponent<UIAnchor>().widgetContainer = _container.GetComponent<UIWidget>();

            TweenScale tween = portrait.GetComponent<TweenScale>();
            tween.delay = fadeInTime;
            tween.animationCurve = _scaleAnimCurvePortrait;

            portrait.GetComponent<DialogPortraits>().SetPortrait(portraitIndex);
        }
    }

    /// <summary>
    /// Hides the key background, then shows it only for keyboard devices, resized to label width
    /// plus _inputButtonScaleDif. Example: width 60, padding 20, parent x scale 1 gives 80. Labels
    /// starting with "Mouse" stay without background. The device is read on every call.
    /// </summary>
    public void SetInputButtonStuff()
    {
        _inputButtonKeyboardBg.alpha = 0f;

        if (DialogToken.InputDeviceInUse == InputDevice.Keyboard || DialogToken.InputDeviceInUse == InputDevice.KeyboardAndMouse)
        {
            float labelWidthNow = _inputLabel.relativeSize.x * _inputLabel.transform.localScale.x;
            _inputButtonKeyboardBg.transform.localScale = new Vector3((labelWidthNow + _inputButtonScaleDif) / _inputButtonKeyboardBg.transform.parent.localScale.x, _inputButtonKeyboardBg.transform.localScale.y, _inputButtonKeyboardBg.transform.localScale.z);

            if (!_inputLabel.text.StartsWith("Mouse"))
            {
                _inputButtonKeyboardBg.alpha = 1f;
            }
        }
    }

    /// <summary>
    /// Uses the orthographic prefab when the camera above this display is orthographic. Without a
    /// container or prefab it does nothing.
    /// </summary>
    public void ShowParticleEffect (float fadeOutTime)
    {
        if (_container != null)
        {
            ParticleSystem partcieToUse = _hideParticleSystemPrefab;
            Camera cam = UnityUtils.FindInParents<Camera>(gameObject);

            if (cam != null && cam.orthographic)
            {
                partcieToUse = _hideParticleSystemPrefabOrthographic;
            }

            if (partcieToUse != null)
            {
                ParticleSystem particles = (ParticleSystem)Instantiate(partcieToUse);
                // While parented, localScale one gives the particles the container's world scale.
                // Unparenting keeps that but stops them being destroyed with the dialog.
                particles.transform.parent = _container;
                particles.transform.position = transform.position.Offset(0, -0.1f, 0);
                particles.transform.rotation = Quaternion.identity;
                particles.transform.localScale = Vector3.one;
                particles.transform.parent = null;
                particles.Play();
                Destroy(particles.gameObject, 3f);
            }
        }
    }

    /// <summary>
    /// Localizes the current key and refits only the width. With a tween, y is pinned to the
    /// current height, the new width becomes to.x and the container snaps to from.x, so playing
    /// grows the width. Without one, the width is set at once.
    /// </summary>
    private void ModularResize(UILabel label, float widthDiff, TweenScale tweenScale)
    {
        _labelLocalizer.Localize();
        float labelWidthNow = label.relativeSize.x * label.transform.localScale.x;

        Vector3 vec = _container.transform.localScale;
        vec.x = (labelWidthNow + widthDiff) / _container.parent.localScale.y;
        if (tweenScale != null)
        {
            tweenScale.from.y = vec.y;
            tweenScale.to.y = vec.y;

            tweenScale.to.x = vec.x;
            vec.x = tweenScale.from.x;
        }
        _container.transform.localScale = vec;
    }
}
