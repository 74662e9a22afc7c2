/*
 * Adds no behaviour beyond what MarineStateBase provides.
 */
using UnityEngine;

public class MarineStateMovement : MarineStateBase
{
}
