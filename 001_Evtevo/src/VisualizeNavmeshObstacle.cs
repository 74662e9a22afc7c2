using UnityEngine;

public class VisualizeNavmeshObstacle : MonoBehaviour {

    [SerializeField]
    private bool _showGizmos = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnDrawGizmos()
    {
        if (!_showGizmos)
        {
            return;
        }
        // Needs a NavMeshObstacle on the same GameObject; the sphere uses its radius around the
        // transform position.
        NavMeshObstacle obstacle = this.GetComponent<NavMeshObstacle>();
        Gizmos.DrawWireSphere(this.transform.position, obstacle.radius);
    }
}
