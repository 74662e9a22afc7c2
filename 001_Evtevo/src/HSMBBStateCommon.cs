/*
 * Declares an empty serializable state that adds nothing beyond HSMBBStateBase with its own type
 * parameter.
 */
using UnityEngine;

[System.Serializable]
public class HSMBBStateCommon : HSMBBStateBase<HSMBBStateCommon> {
	
}
