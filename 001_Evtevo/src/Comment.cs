/*
 * Holds an Inspector-editable text note on a GameObject; it has no behaviour.
 */
using UnityEngine;

public class Comment : MonoBehaviour {

	[SerializeField] public string CommentText;
}
