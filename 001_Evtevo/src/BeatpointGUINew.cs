/*
 * Shows the current beatpoint count from Start onward and rewrites it on each change. The tween
 * plays only for changes not flagged as a reset.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using U = global::Ngui.UILabel;
using BpMan = global::Managers.BeatpointManager;

public class BeatpointGUINew : MonoBehaviour
{
	[SerializeField]
	private U _label;

	private void Start()
	{
		_label.text = Singleton<BpMan>.Instance.CollectedBeatpoints.ToString();
		Singleton<BpMan>.Instance.BeatpointChanged += OnBeatpointChanged;
	}

	private void OnBeatpointChanged(int newBeatpoints, bool reset)
	{
		_label.text = newBeatpoints.ToString();
		if (!reset)
		{
			TweenTool.Play(gameObject);
		}
	}
}
