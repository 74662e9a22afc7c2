// Stand-in for TouchScript (third-party multi-touch library): the input-source base that the game switches on and off.
using UnityEngine;

namespace TouchScript.InputSources
{
	/// <summary>Feeds device touches to TouchScript; no touch device is here, so an enabled source feeds none.</summary>
	public abstract class InputSource : MonoBehaviour
	{
	}
}
