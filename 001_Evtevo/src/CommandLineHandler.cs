/*
 * Start runs its body only for the first instance to start, tracked by a static flag shared by all
 * instances.
 */
using UnityEngine;
using System.Collections;

public class CommandLineHandler : MonoBehaviour {

    private static bool _hasRun;

    private IEnumerator Start()
    {
        if (!_hasRun)
        {
            _hasRun = true;
            yield return null;
        }
    }
}
