/*
 * Drives the animations of a SoundSource's visual child. Idle plays throughout, and while the
 * parent SoundSource is picked up, the carry animation's weight and speed follow the player's
 * speed. Once it is dropped they return to weight 0 and base speed.
 */
using UnityEngine;

public class SoundSourceAnimation : MonoBehaviour 
{
	[SerializeField] private Animation _animation;
	[SerializeField] private PlayableAnimation _idleAnim;
	[SerializeField] private PlayableAnimationSoundSource _carryAnim;

	private Rigidbody _rigidbody;
	private SoundSource _soundSource; 
	private bool _adjustWeight;
	
	[SerializeField] private float _maxVelocityMagnitude = 8.0f;
	
	private void Start()
	{
		_rigidbody = transform.parent.rigidbody;
		
		if(_rigidbody == null)
			Debug.LogError("Sound Source Animation could not found rigidbody", gameObject);
			
		_soundSource = transform.parent.GetComponent<SoundSource>();
		
		if(_rigidbody == null)
			Debug.LogError("Sound Source Animation could not found rigidbody", gameObject);
		
		InitAnimations();
		
		_animation.Play(_idleAnim.Name, _idleAnim.Mode);
		// Starts the carry clip at weight 0 with no fade, so it shows only once FixedUpdate raises
		// it.
		_animation.Blend(_carryAnim.Name, 0.0f, 0.0f);
		_adjustWeight = false;
	}
	
	private void InitAnimations()
	{
		_animation[_idleAnim.Name].layer = _idleAnim.Layer;
		_animation[_idleAnim.Name].speed = _idleAnim.Speed;
		
		_animation[_carryAnim.Name].layer = _carryAnim.Layer;
		_animation[_carryAnim.Name].speed = _carryAnim.Speed;
	}
	
	private void FixedUpdate()
	{
		if(_soundSource.PickedUp)
		{
			_adjustWeight = true;
			float playerSpeed = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Speed, this);
			// Clamped at 1; a player speed of 4 against the default maximum of 8 gives weight 0.5.
			float percent = playerSpeed / _maxVelocityMagnitude;
			
			if(percent > 1.0f)
				percent = 1.0f;
			
			AdjustWeight(percent);
			AdjustSpeed(percent);
		}
		else if(_adjustWeight)
		{
			// The flag makes this reset run once per drop instead of every physics step.
			_adjustWeight = false;
			_animation[_carryAnim.Name].weight = 0.0f;
			_animation[_carryAnim.Name].speed = _carryAnim.Speed;
		}
	}
	
	private void AdjustWeight(float percent)
	{
		_animation[_carryAnim.Name].weight = percent;
	}
	
	private void AdjustSpeed(float percent)
	{
		// Linear between Speed and MaxSpeed: values of 1 and 2 at percent 0.5 give 1.5.
		float newSpeed = _carryAnim.Speed + (_carryAnim.MaxSpeed - _carryAnim.Speed) * percent;
		
		_animation[_carryAnim.Name].speed = newSpeed;
	}
}
