/*
 * State type with no behaviour beyond what the base gives.
 */
using UnityEngine;

public class SoldierStateMovement : SoldierStateBase 
{
	public SoldierStateMovement(){}
}
