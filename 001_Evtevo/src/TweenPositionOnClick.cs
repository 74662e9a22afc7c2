/*
 * On click, tweens the target object linearly over 0.5 s to its Awake-time local position plus the
 * offset.
 */
using UnityEngine;

public class TweenPositionOnClick : MonoBehaviour
{
    [SerializeField]
    private GameObject _transform;

    [SerializeField]
    private Vector3 _offset;

    private Vector3 _startPos;

    private void Awake()
    {
        this._startPos = this._transform.transform.localPosition;
    }

	private void OnClick()
    {
        // The target is always the start position plus the offset, so repeated clicks do not add
        // the offset again.
        TweenPosition t = TweenPosition.Begin(this._transform, 0.5f, this._startPos + this._offset);
        t.method = UITweener.Method.Linear;
    }
}
