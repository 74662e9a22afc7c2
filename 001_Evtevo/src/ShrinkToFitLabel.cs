/*
 * Keeps a UILabel on a single line and scales it down uniformly whenever its text is wider than
 * the label's original line width. Init runs once: it caches the label's scale and line width,
 * then clears the line width and limits the label to one line so the text stops wrapping. The size
 * check runs through DelayExec with a delay of 0 after each enable, and again on every text change
 * and on localization.
 */
using UnityEngine;
using Ngui;

public class ShrinkToFitLabel : MonoBehaviour
{
    private float _maxWidth;
    private UILabel _label;
    private Vector3 _origScale;
    private Transform _labelTransform;
    private bool _init;

    private void OnEnable()
    {
        this.Init();
        
        this.DelayExec(0, () => this.CheckResize());
    }

    private void Init()
    {
        if(this._init)
            return;
        
        this._init = true;
        this._label = this.GetComponent<UILabel>();
        this._label.TextChanged += this.TextChanged;
        this._labelTransform = this._label.transform;
        this._origScale = this._label.transform.localScale;
        this._maxWidth = this._label.lineWidth;
        // A label whose line width is not positive is left as it is and is never resized.
        if(this._maxWidth > 0)
        {
            this._label.lineWidth = 0;
            this._label.maxLineCount = 1;
        }
    }

    private void TextChanged()
    {
        this.CheckResize();
    }

    public virtual void OnLocalize(Localization loc)
    {
        this.CheckResize();
    }

    private void CheckResize()
    {
        if(this._maxWidth <= 0)
            return;

        // Restoring the original scale first means the measurement ignores any earlier shrink.
        this._label.transform.localScale = this._origScale;
        float width = this._label.relativeSize.x * this._labelTransform.localScale.x;
        if(width <= this._maxWidth)
            return;

        // For example, a maximum of 200 and a measured width of 250 give a scale of 0.8, so the
        // text ends up 200 wide.
        float scale = this._maxWidth / width;
        this._labelTransform.localScale = this._origScale * scale;
    }
}
