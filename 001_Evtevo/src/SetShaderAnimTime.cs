/*
 * Before its camera renders, publishes Time.time as the global shader float _AnimTime.
 */
using UnityEngine;

public class SetShaderAnimTime : MonoBehaviour {

	void OnPreRender () {
		Shader.SetGlobalFloat("_AnimTime", Time.time);
	}
}
