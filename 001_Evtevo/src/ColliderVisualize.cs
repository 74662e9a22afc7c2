using UnityEngine;

public class ColliderVisualize : MonoBehaviour {
	[SerializeField]
	private bool _showGizmos;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Draws the BoxCollider outline in local space, only when _showGizmos is set.
	/// </summary>
	void OnDrawGizmos(){
		if(!_showGizmos){
			return;
		}
		BoxCollider _boxCollider = this.GetComponent<BoxCollider>();
		// With the local matrix, the collider's center and size can be drawn without converting
		// them to world space.
		Gizmos.matrix = this.transform.localToWorldMatrix;
		Gizmos.DrawWireCube(_boxCollider.center,_boxCollider.size);
	}
}
