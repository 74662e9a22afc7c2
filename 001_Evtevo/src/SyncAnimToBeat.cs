/*
 * On Awake, sets each listed clip's playback speed so that one loop lasts LengthInBeats beats at
 * the given BPM, and plays it looped on layer 1.
 */
using UnityEngine;

public class SyncAnimToBeat : MonoBehaviour
{
    [SerializeField]
    private Animation _animation;

    [SerializeField]
    private AnimHolder[] _animatiosToSync;

    [SerializeField]
    private float _bpm = 130f;

    private void Awake()
    {
        float beatLength = 60f / this._bpm;

        foreach(AnimHolder animHolder in this._animatiosToSync)
        {
            // At 130 BPM a beat lasts about 0.46 s, so a 2 s clip spanning 4 beats gets a speed of
            // 2 / 1.85, about 1.08.
            float normTime = animHolder.Clip.length / (beatLength * animHolder.LengthInBeats);

            this._animation[animHolder.Clip.name].speed = normTime;
            this._animation[animHolder.Clip.name].layer = 1;

            animHolder.Clip.wrapMode = WrapMode.Loop;
        }
    }
}
