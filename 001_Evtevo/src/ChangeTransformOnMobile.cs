/*
 * Applies a stored local position and scale to this object's transform on Awake. SetMobile copies
 * both values onto the transform, while SetData only stores new ones, which take effect the next
 * time SetMobile runs.
 */
using UnityEngine;

public class ChangeTransformOnMobile : MonoBehaviour

{
    [SerializeField]
    private Vector3 _mobilePosition;
    [SerializeField]
    private Vector3 _mobileScale;

    // Use this for initialization
    void Awake()
    {
        SetMobile();
    }

    public void SetMobile()
    {
		Debug.Log("Set mobile Transform! " + name, this.gameObject);
        transform.localPosition = _mobilePosition;
        transform.localScale = _mobileScale;
    }

    public void SetData(Vector3 pos, Vector3 scale)
    {
        _mobilePosition = pos;
        _mobileScale = scale;
    }
}
