/*
 * Component that links a pooled instance back to its owning pool.
 */
using UnityEngine;

namespace Evtevo
{
    public class PoolMarker : MonoBehaviour
    {
        public IPool Pool;
    }
}
