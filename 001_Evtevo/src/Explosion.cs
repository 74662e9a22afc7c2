using System.Linq;
using UnityEngine;

/// <summary>
/// Deals damage once on Start to every Shootable within the radius, then removes itself.
/// </summary>
public class Explosion : MonoBehaviour
{
    [SerializeField]
    private int _damage;

    [SerializeField]
    private GameObject _effect;
    
    [SerializeField]
    private int _radius;

    public void Start()
    {
        if (_effect)
        {
            Instantiate(_effect, transform.position, _effect.transform.rotation);
        }
        // Colliders on one object are listed once each, so objects are made distinct so that an
        // object with several colliders is hit only once.
        GameObject[] hit =
            Physics.OverlapSphere(transform.position, _radius).Select(c => c.gameObject).Distinct().ToArray();

        TriggerUtility.Trigger<Shootable>(hit, this, new ShotPerformedData(_damage));

        Destroy(gameObject);
    }
}
