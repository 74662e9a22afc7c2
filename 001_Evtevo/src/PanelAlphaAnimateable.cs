/*
 * Exposes a plain alpha field for animation to drive, and copies it, clamped to 0 to 1, to the
 * sibling UIPanel only when it changes.
 */
using UnityEngine;

public class PanelAlphaAnimateable : MonoBehaviour
{
    private UIPanel mPanel;

    public float alpha = 1f;

    private float mLastAlpha = -1f;

    // Use this for initialization
    void Start()
    {
        mPanel = GetComponent<UIPanel>();
        // Start applies the initial value directly, bypassing the change check in Update.
        mLastAlpha = Mathf.Clamp01(alpha);
        UpdateAlpha();
    }

    // Update is called once per frame
    void Update()
    {
        alpha = Mathf.Clamp01(alpha);

        // Writes the panel only when the clamped value differs from the last applied one.
        if(Mathf.Abs(mLastAlpha - alpha) > float.Epsilon)
        {
            mLastAlpha = alpha;
            UpdateAlpha();
        }
    }

    void UpdateAlpha()
    {
        mPanel.alpha = alpha;
    }
}
