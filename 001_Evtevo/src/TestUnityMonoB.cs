/*
 * Logs each lifecycle callback as Unity calls it, showing their order. Start logs "Play".
 */
using UnityEngine;

public class TestUnityMonoB : MonoBehaviour {

	void Awake () {
        Debug.Log("Awake");
    }
    void Start () {
        Debug.Log("Play");
    }
    void OnEnable () {
        Debug.Log("OnEnable");
    }
    void OnDisable () {
        Debug.Log("OnDisable");
    }
    void OnDestroy () {
        Debug.Log("OnDestroy");
    }
}
