/*
 * True when every listed socket has a plug inserted; an empty list counts as true.
 */
using System.Linq;
using UnityEngine;

public class IsPlugInserted : Condition {
	[SerializeField]
	private SnareSocket[] _sockets;

	public override bool Evaluate() {
		return _sockets.All(socket => socket.PlugInserted);
	}
}
