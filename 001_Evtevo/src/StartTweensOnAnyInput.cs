/*
 * On the first key press while UICamera accepts input, activates the event receiver and sends it
 * _callWhenStarted, then activates each listed object and plays its tweeners in _tweenGroup.
 * Afterwards it disables itself unless _disableWhenTriggered is off, in which case every later key
 * press repeats this.
 */
using UnityEngine;

public class StartTweensOnAnyInput : MonoBehaviour
{
    [SerializeField]
    private int _tweenGroup;
    [SerializeField]
    private GameObject[] _gameObjects;
    [SerializeField]
    private GameObject _eventReciever;
    [SerializeField]
    private string _callWhenStarted;
    [SerializeField]
    private bool _disableWhenTriggered = true;

    private void OnEnable()
    {
    }

    void Update()
    {
        if (Input.anyKeyDown && UICamera.AcceptInput)
        {
            if (_eventReciever != null)
            {
                _eventReciever.SetActive(true);
                // DontRequireReceiver means a missing method on the receiver is silently ignored.
                _eventReciever.SendMessage(_callWhenStarted, SendMessageOptions.DontRequireReceiver);
            }
            foreach (var item in _gameObjects)
            {
                NGUITools.SetActive(item, true);
                Play(item, _tweenGroup);
            }

            if (_disableWhenTriggered)
            {
                this.enabled = false;
            }
        }
    }

    public void Play(GameObject go, int tweenGroup, bool forward = true)
    {
        var ts = go.GetComponents<UITweener>();

        // Only tweeners whose group matches are played, and each is reset right after Play is
        // called; tweeners in other groups are left untouched.
        for (int i = 0, imax = ts.Length; i < imax; ++i)
        {
            UITweener tw = ts[i];
            if (tw.tweenGroup == tweenGroup)
            {
                tw.Play(forward);
                tw.Reset();
            }
        }
    }
}
