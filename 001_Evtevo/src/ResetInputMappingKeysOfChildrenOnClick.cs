/*
 * On click, resets through cInput the key of every UIInputMapping under _parentToSearchIn,
 * inactive children included. It then refreshes each mapping's displayed text.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class ResetInputMappingKeysOfChildrenOnClick : MonoBehaviour
{
	[SerializeField]
	private Transform _parentToSearchIn;
	private void OnClick()
	{
		var mappings = _parentToSearchIn.GetComponentsInChildren<UIInputMapping>( true );
		cInput.ResetSpecificInputs( mappings.Select( c => c.Key ) );
		foreach ( var mapping in mappings )
		{
			mapping.UpdateText();	
		}		
	}
}
