/*
 * Draws only an empty horizontal IMGUI layout group on each GUI pass.
 */
using UnityEngine;

public class CheckpointEmulator : MonoBehaviour
{
    private void OnGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.EndHorizontal();
    }
}
