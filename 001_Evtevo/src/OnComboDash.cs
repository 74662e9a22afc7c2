/*
 * Dash trigger that adds nothing of its own to the shared dash base.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class OnComboDash : OnDashBase {

}
