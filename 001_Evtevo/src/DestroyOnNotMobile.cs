/*
 * Component with an empty body; it has no behavior of its own.
 */
using UnityEngine;
using MiveRix;

public class DestroyOnNotMobile : MonoBehaviour
{
}
