/*
 * Destroys the assigned mesh asset when this component is destroyed, so the mesh is released along
 * with its owner.
 */
using UnityEngine;

public class MeshDestroy : MonoBehaviour
{
    public Mesh MeshToDestroy;

    private void OnDestroy()
    {
        Destroy(this.MeshToDestroy);
    }
}
