/*
 * Singleton that mirrors PlayerStateTransfer's static fade events onto a child UI panel,
 * subscribing only while enabled. Fade sets the panel's alpha, activating its object above zero
 * and deactivating it at or below float.Epsilon. FadeAnimStart restarts the child Animation and
 * fires triggers on the panel object.
 */
using UnityEngine;

public class PlayerStateTransferFade : Singleton<PlayerStateTransferFade>
{
	private UIPanel _panel;
	private Animation _animation;
	private GameObject _gameObject;
	protected override void Awake()
	{
		base.Awake();
		// Takes the first UIPanel and Animation among the children, inactive ones included, so at
		// least one of each must exist.
		_panel = GetComponentsInChildren<UIPanel>( true )[0];
		_gameObject = _panel.gameObject;
		_animation = GetComponentsInChildren<Animation>( true )[0];
	}

	private void OnEnable()
	{
		PlayerStateTransfer.Fade += PlayerStateTransferOnFade;
		PlayerStateTransfer.FadeAnimStart += PlayerStateTransferOnFadeAnimStart;
	}

	private void PlayerStateTransferOnFadeAnimStart()
	{
		_animation.Rewind();
		_animation.Play();
		TriggerUtility.Trigger( _gameObject, this );
	}

	void PlayerStateTransferOnFade( float alpha )
	{
		if( alpha > 0 && !_gameObject.activeSelf )
		{
			_gameObject.SetActive( true );
		}
		if( alpha <= float.Epsilon && _gameObject.activeSelf )
		{
			_gameObject.SetActive( false );
		}
		_panel.alpha = alpha;
	}


	private void OnDisable()
	{
		PlayerStateTransfer.Fade -= PlayerStateTransferOnFade;
		PlayerStateTransfer.FadeAnimStart -= PlayerStateTransferOnFadeAnimStart;
	}
}
