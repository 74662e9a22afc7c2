/*
 * Trigger action that resets a BubbleSource. In random bubble mode it first triggers the source
 * with snare data. It then destroys all bubbles and prespawns the wall bubbles.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class PrespawnBubbles : Action
{
	[SerializeField]
	private BubbleSource _bubbleSource;
	public override void Trigger()
	{
		if ( _bubbleSource.RandomBubbleMode )
		{
			_bubbleSource.Trigger( new SnareStreamData( true ) );
		}
		_bubbleSource.DestroyAllBubbles();
		_bubbleSource.PreSpawnWallBubbles();
	}
}
