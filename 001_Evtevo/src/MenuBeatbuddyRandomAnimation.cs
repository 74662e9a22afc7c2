/*
 * Keeps the menu character's dance animations in time with a fixed beat length. Start scales each
 * clip's speed so it lasts LengthInBeats beats and starts the idle loop; Update runs two
 * countdowns, one to cross-fade into the next dance picked by RandomBucket and one to fade back to
 * idle.
 */
using System;
using UnityEngine;

public class MenuBeatbuddyRandomAnimation : MonoBehaviour
{
    [SerializeField]
    private float _beatTime = 0.4651f;

    [SerializeField]
    private Animation _beatbuddyModelAnimation;
    [SerializeField]
    private AnimHolder _idleAnimation;

    [SerializeField]
    private AnimHolder[] _randomAnimations;

    private Animation _anim;


    [SerializeField]
    private int _firstDanceIndex;

    [SerializeField]
    private int _firstDanceAfterBeats = 4;

    [SerializeField]
    private int _minBeats = 10;
    [SerializeField]
    private int _maxBeats = 20;

    [SerializeField]
    private int _minBeatsDanceTime = 4;
    [SerializeField]
    private int _maxBeatsDanceTime = 8;

    private float _timeLeft = 0;

    private float _timeLeftToIdle = 0;

    private bool _resetToIdle = false;

    private RandomBucket _bucket;

    private AnimHolder _nextAnimation;

    private AnimHolder _currentAnim;

	void Start ()
	{
        _bucket = new RandomBucket(0,_randomAnimations.Length,1);
	    _anim = _beatbuddyModelAnimation;
        _anim[_idleAnimation.Clip.name].layer = 1;
        // Speed is clip length divided by beat length times beats: a 1 s clip of 2 beats at 0.4651
        // s per beat gets about 1.075, so it plays in 0.9302 s.
        float idleBeatTime = _idleAnimation.Clip.length/(_beatTime*_idleAnimation.LengthInBeats);
        _anim[_idleAnimation.Clip.name].speed = idleBeatTime;
	    foreach (AnimHolder animHolder in _randomAnimations)
	    {
	        float animBeatspeed = animHolder.Clip.length/(_beatTime*animHolder.LengthInBeats);
            _anim[animHolder.Clip.name].speed = animBeatspeed;
            _anim[animHolder.Clip.name].layer = 1;
            animHolder.Clip.wrapMode = WrapMode.Loop;
        }
	    _anim.Blend(_idleAnimation.Clip.name, 1f);

        _nextAnimation = _randomAnimations[_firstDanceIndex];
        // With defaults the first dance starts after 4 × 0.4651 = 1.86 s, one beat later when
        // BeatOffset is set.
        _timeLeft = _beatTime * _firstDanceAfterBeats + (_nextAnimation.BeatOffset ? _beatTime : 0);
	}
	
	void Update () 
	{
	    _timeLeft -= Time.deltaTime;
        _timeLeftToIdle -= Time.deltaTime;
	    // The flag is set only after _currentAnim is assigned, so its initial null is never read
	    // here.
	    if (_timeLeftToIdle <= 0 && _resetToIdle)
	    {
            _resetToIdle = false;
	        _anim.CrossFade(_idleAnimation.Clip.name, _currentAnim.CrossFadeDuration);
	    }
	    if (_timeLeft <= 0)
	    {
            _anim.CrossFade(_nextAnimation.Clip.name, _nextAnimation.CrossFadeDuration);
            _currentAnim = _nextAnimation;
            _nextAnimation = _randomAnimations[_bucket.Next];
            // Integer Random.Range excludes its max, and halving then doubling yields even beat
            // counts: defaults 4 to 8 give 4 or 6 beats. The next dance waits 10 to 18 beats from
            // now.
            _timeLeftToIdle = _beatTime*2 * UnityEngine.Random.Range(_minBeatsDanceTime / 2, _maxBeatsDanceTime / 2);
            _timeLeft = _beatTime * 2 * UnityEngine.Random.Range(_minBeats/2, _maxBeats/2) +
                        (_nextAnimation.BeatOffset ? _beatTime : 0);
            _resetToIdle = true;
	    }
	    
    }
}

[Serializable]
public class AnimHolder
{
    public AnimationClip Clip;
    public bool BeatOffset = false;
    public int LengthInBeats = 2;
    public float CrossFadeDuration = 0.5f;
}
