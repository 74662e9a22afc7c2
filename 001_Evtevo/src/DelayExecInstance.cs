/*
 * Empty component; all of its behavior comes from the SingletonAutoInstance base.
 */
using UnityEngine;

public class DelayExecInstance : SingletonAutoInstance<DelayExecInstance>
{    
}
