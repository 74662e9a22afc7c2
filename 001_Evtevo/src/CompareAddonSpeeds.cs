/*
 * Each frame, logs an error when the two SplineMovers' AddonSpeed values differ by more than
 * Mathf.Epsilon.
 */
using UnityEngine;

public class CompareAddonSpeeds : MonoBehaviour
{

	#region Inspector

	[SerializeField]
	private MiveRix.SplineMover _splineMover1;
	[SerializeField]
	private MiveRix.SplineMover _splineMover2;

	#endregion
	void Update()
	{

		if (Mathf.Abs(_splineMover1.AddonSpeed - _splineMover2.AddonSpeed) > Mathf.Epsilon)
		{
			Debug.LogError("!SFGHFDHJHSGF!");
		}
	}
}
