/*
 * At Start, links this object's PlayerPortalIn to a PlayerPortalOut found under its parent, when
 * both exist.
 */
using UnityEngine;

public class PortalAutoConnector : MonoBehaviour
{
	void Start()
	{
		var portalOut = transform.parent.GetComponentInChildren<PlayerPortalOut>();
		var portalIn = GetComponent<PlayerPortalIn>();
		if( portalOut != null && portalIn != null )
		{
			portalIn.PortalOut = portalOut;
		}
	}
}
