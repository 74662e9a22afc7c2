/*
 * While enabled, listens for DieHelper.Respawn, and on respawn stops and rewinds this object's
 * Animation component.
 */
using UnityEngine;

public class ResetAnimationOnRespawn : MonoBehaviour
{
	private void OnEnable()
	{
		DieHelper.Respawn += DieHelperOnRespawn;
	}

	private void DieHelperOnRespawn()
	{
		animation.Stop();
		animation.Rewind();
	}

	private void OnDisable()
	{
		DieHelper.Respawn -= DieHelperOnRespawn;
	}
}
