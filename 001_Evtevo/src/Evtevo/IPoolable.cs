// The game's own pooled-item interface (missing from the first commit), written from Pool<T> and its items.

namespace Evtevo
{
	/// <summary>
	/// Told by its Pool when it is handed out and when it goes back.
	/// </summary>
	public interface IPoolable
	{
		void Spawn();
		void Despawn();
	}
}
