/*
 * Sends any SnareJumper that enters this trigger back to its pool and logs every collider that
 * enters.
 */
using UnityEngine;

public class MonsterDestroySnarejumpers : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Debug.Log(other, other);
        SnareJumper snareJumper = other.GetComponent<SnareJumper>();
        if(snareJumper != null)
        {
            snareJumper.PoolDestroy();
        }
    }
}
