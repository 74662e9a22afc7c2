/*
 * Dash target whose dashable flag is either fixed to true in Awake or switched by script calls.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnBatmanDash : OnDashBase {
	[SerializeField]
	private OnBatmanDashBehavior _behavior = OnBatmanDashBehavior.ControlledByScript;

	private void Awake() {
		if (_behavior == OnBatmanDashBehavior.AlwaysDashable) {
			Dashable = true;
		} else {
			Dashable = false;
		}
	} 

	private bool _dashable = false;

	public bool Dashable {
		get { return _dashable; }
		private set { _dashable = value; }
	}

	/// <summary>
	/// Ignored unless the behaviour is script-controlled. A positive time clears the flag after
	/// that delay, so (true, 2) makes it dashable for two; the default -1 leaves it set.
	/// </summary>
	public void SetDashable(bool dashable, float timeActive = -1f) {
		if (_behavior != OnBatmanDashBehavior.ControlledByScript)
			return;
		Dashable = dashable;
		if (timeActive > 0)
			this.DelayExec(timeActive, () => { Dashable = false; });
	}

	enum OnBatmanDashBehavior {
		ControlledByScript,
		AlwaysDashable
	}
}
