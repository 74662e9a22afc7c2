/*
 * Animation preview: Start sets global time to quarter speed and makes every clip play once,
 * except those whose names contain one of the listed words, which loop. It records clip names in
 * iteration order. Space plays the next recorded clip alone and Escape stops playback.
 */
using UnityEngine;
using System.Collections.Generic;

public class StartAnimationWithDelay : MonoBehaviour {

    [SerializeField]
    private float _delay;

    int index = 0;

    List<string> animNames = new List<string>();

	// Use this for initialization
	void Start () {
        Time.timeScale = 0.25f;
        foreach (AnimationState state in animation)
        {
            state.wrapMode = WrapMode.Once;
            if (state.name.Contains("swim") || state.name.Contains("paddle") || state.name.Contains("idle") || state.name.Contains("dance") || state.name.Contains("carry"))
            {
                state.wrapMode = WrapMode.Loop;
            }
            animNames.Add(state.name);
        }
	}

	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            animation.Stop();
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            // index advances on every press and never wraps, so presses past the last clip index
            // beyond the list.
            string name = animNames[index++];
            Debug.Log(name);
            // Logs the bool Play returns, which reports whether the clip was found and started.
            Debug.Log(animation.Play(name, PlayMode.StopAll));
        }
	}
}
