/*
 * Gathers Rigidbodies on this object and its children at Start. ApplyGravity enables gravity on
 * each one, skipping any destroyed since.
 */
using UnityEngine;

public class FallingStoneGroup : MonoBehaviour
{
    private Rigidbody[] _fallingStones;

    private void Start()
    {
        _fallingStones = GetComponentsInChildren<Rigidbody>();
    }

    private void Update()
    {
        
    }

    public void ApplyGravity()
    {
        foreach (Rigidbody fallingStone in _fallingStones)
        {
            if (fallingStone != null)
            {
                fallingStone.useGravity = true;
            }
        }
    }
}
