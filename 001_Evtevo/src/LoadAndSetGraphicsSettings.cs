/*
 * Component whose Awake has an empty body, so it does nothing.
 */
using UnityEngine;

public class LoadAndSetGraphicsSettings : MonoBehaviour
{
	private void Awake()
	{
	}
}
