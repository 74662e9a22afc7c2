/*
 * When a collider carrying a Queen component enters this trigger, damages the queen by _damage and
 * fires _onDamage. Colliders without a Queen are ignored.
 */
using UnityEngine;

public class QueenHurt : MonoBehaviour
{
    [SerializeField]
    private int _damage;

    [SerializeField]
    private GameObject _onDamage;

    private void OnTriggerEnter(Collider other)
    {
        var queen = other.GetComponent<Queen>();
        if (queen != null)
        {
            queen.Hurt(_damage);
            TriggerUtility.Trigger(_onDamage, this);
        }
    }
}
