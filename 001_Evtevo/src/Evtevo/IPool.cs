// The game's own pool interface (missing from the first commit), written from Pool<T>, PoolMarker and Destroy.
using UnityEngine;

namespace Evtevo
{
	/// <summary>
	/// A pool seen without its item type, as a PoolMarker holds it.
	/// </summary>
	public interface IPool
	{
		void DespawnAny(Object @object, float delay = 0f);
	}
}
