/*
 * Empty marker; CombineGrid skips any transform carrying it, with its children.
 */
using UnityEngine;

public class DoNotCombine : MonoBehaviour
{
}
