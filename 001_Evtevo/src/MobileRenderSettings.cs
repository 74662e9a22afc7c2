/*
 * On Awake, turns fog off, disables all three global shader keywords and then enables
 * SHADER_NORMAL, so only that variant is on afterwards.
 */
using UnityEngine;

public class MobileRenderSettings : MonoBehaviour
{
    private Transform _camera;
    private float _fogStartDistance;
    private float _fogEndDistance;

    private void Awake()
    {
        RenderSettings.fog = false;
        Shader.DisableKeyword("SHADER_IOS");
        Shader.DisableKeyword("SHADER_NORMAL");
        Shader.DisableKeyword("SHADER_CAFE");
        this.SetNormal();
    }

    void UpdateFog()
    {
        // Shifts both fog distances by the camera's height above 18; for example, a camera at y 20
        // moves both out by 2.
        float fogDiff = this._camera.position.y - 18.0f;
        RenderSettings.fogStartDistance = this._fogStartDistance + fogDiff;
        RenderSettings.fogEndDistance = this._fogEndDistance + fogDiff;
    }

    void SetIos()
    {
        Shader.EnableKeyword("SHADER_IOS");
    }

    void SetNormal()
    {
        Shader.EnableKeyword("SHADER_NORMAL");
    }

    void SetCafe()
    {
        Shader.EnableKeyword("SHADER_CAFE");
    }
}
