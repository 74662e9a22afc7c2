/*
 * Empty component: Start and Update contain no code.
 */
using UnityEngine;

public class MenueControlApplyController : MonoBehaviour 
{
    void Start() 
	{
        
    }

    void Update()
    {
        
    }
}
