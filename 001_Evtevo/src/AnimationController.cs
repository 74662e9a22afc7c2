/*
 * Keeps one looping base animation playing and lets callers swap in another Animation. A one-shot
 * animation runs for its clip length, then a coroutine switches back to the base. Only the current
 * animation's GameObject is kept active, and Instance is set only when the base is assigned.
 */
using System.Collections;
using UnityEngine;

public class AnimationController : MonoBehaviour {
    public static AnimationController Instance { get; private set; }

    [SerializeField] private Animation _baseAnim;
    private Animation _curAnim;

    public void Awake() {
        if (_baseAnim == null) {
            Debug.LogError(gameObject + "Base Animation in AnimationController is not assigned");
            return;
        }
        _baseAnim.wrapMode = WrapMode.Loop;
        _curAnim = _baseAnim;
        Instance = this;
    }

    public void PlayAnim (Animation anim) {
        // The pending return-to-base coroutine is stopped first, so an earlier timer cannot cut
        // the new animation short.
        StopCoroutine("CheckAnimEnded");
        _curAnim.Stop();

        if (_curAnim.gameObject != anim.gameObject) {
            if (_curAnim != null)
                _curAnim.gameObject.SetActive(false);
            anim.gameObject.SetActive(true);
        }

        _curAnim = anim;
        _curAnim.Play(PlayMode.StopAll);

        if (_curAnim != _baseAnim)
            StartCoroutine("CheckAnimEnded", _curAnim.clip.length);
    }

    IEnumerator CheckAnimEnded (float animTime) {
        yield return new WaitForSeconds(animTime);
        PlayAnim(_baseAnim);
    }
}
