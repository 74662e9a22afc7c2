/*
 * On contact, or while overlapping, gives any ForcePush on the touching object a jump velocity
 * along the vector from this object to it, shifted by _addToDirection.
 */
using UnityEngine;



public class AddJumpVelocityToObject : MonoBehaviour
{
    [SerializeField]
    private float _jumpVelocity = 1;

    [SerializeField]
    private Vector3 _addToDirection = new Vector3();

    void OnCollisionEnter(Collision collision)
    {
        
        var fp  = collision.gameObject.GetComponent<ForcePush>();

        if (!fp)
        {
            return;
        }

        
        // The vector is not normalized here: an object 2 units along x, plus an offset of (0,1,0),
        // gives (2,1,0).
        Vector3 direction = (collision.transform.position - transform.position);
        direction += _addToDirection;

        fp.AddJumpVelocity(direction, _jumpVelocity);
        
    }
    void OnTriggerStay(Collider other)
    {

        var fp = other.gameObject.GetComponent<ForcePush>();
        
        if (!fp)
        {
            return;
        }


        Vector3 direction = (other.transform.position - transform.position);
        direction += _addToDirection;

        fp.AddJumpVelocity(direction, _jumpVelocity);

      
    }
}
