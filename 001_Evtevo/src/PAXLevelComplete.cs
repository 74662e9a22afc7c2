/*
 * Trigger action that ends a level: it stops and freezes the player, shows the end-screen panel,
 * and leaves the rest to Update, which fades the panel in and then loads the menu scene on any
 * key. The state starts at Waiting, its default, so Update does nothing until Trigger runs.
 */
using Helpers.TempInspector;
using Managers;
using Evtevo.TriggerSystem;
using UnityEngine;

public class PAXLevelComplete : Action
{
	[SerializeField] private UIPanel _endScreenPanel;

	[SerializeField] private float _fadeInTime = 0.5f;
	[SerializeField]
	private string _menuLevelName;

	private FadeState _fadeState;
	private float _fadeTime;

	private enum FadeState
	{
		Waiting,
		FadeInEndScreen,
		WaitForInputToMenu
	}

	public override void Trigger()
	{
		_fadeState = FadeState.FadeInEndScreen;
		_fadeTime = 0;

		PlayerInteractions.Instance.StopPlayer();
		PlayerInteractions.Instance.FreezePlayer( gameObject, true );
		NGUITools.SetActive( _endScreenPanel.gameObject, true );
	}

	private void Update()
	{
		switch ( _fadeState )
		{
			case FadeState.FadeInEndScreen:
				_fadeTime += Time.deltaTime;
				// Alpha grows linearly with elapsed time. With _fadeInTime 0.5, a quarter second
				// in gives 0.5.
				_endScreenPanel.alpha = _fadeTime / _fadeInTime;
				if ( _endScreenPanel.alpha >= 1f )
				{
					_endScreenPanel.alpha = 1f;
					_fadeState = FadeState.WaitForInputToMenu;
				}
				break;
			case FadeState.WaitForInputToMenu:
				if ( Input.anyKeyDown && UICamera.AcceptInput )
				{			
					Application.LoadLevel( _menuLevelName );
				
				}
				break;
		}
	}
}
