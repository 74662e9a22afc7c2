/*
 * When triggered, runs the base action and then converts the plug in each listed socket to a fixed
 * plug over the fade time, skipping empty sockets.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SnarePlugConverter : Action
{
	[SerializeField] 
    private SnareSocket[] _sockets;

	[SerializeField] 
    private float _fadeTime = 1f;

    public override void Trigger()
	{
		base.Trigger();
		
        foreach (SnareSocket socket in _sockets)
		{
			SnarePlug plug = socket.GetSnarePlug();
			if (plug != null)
			{
				plug.ConvertToFixedSnarePlug(_fadeTime);
			}
		}
	}
}
