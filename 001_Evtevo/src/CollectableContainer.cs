/*
 * Each entering Collectable fires the next _onCollectableInserted entry in order; once all entries
 * are used, further ones are ignored and not marked collected.
 */
using UnityEngine;

public class CollectableContainer : MonoBehaviour
{
	public GameObject[] _onCollectableInserted;

	private int _collected;

	void OnTriggerEnter(Collider other)
	{

		Collectable col = other.gameObject.GetComponent<Collectable>();

		if (col != null && _collected < _onCollectableInserted.Length)
		{
			col.Collected();
			TriggerUtility.Trigger(_onCollectableInserted[_collected++], this);
		}
	}
}
