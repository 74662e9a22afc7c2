using UnityEngine;

/// <summary>
/// Beatbuddy dont bounce back.
/// 
/// A collision with an object that carries this script does not bounce the player back.
/// </summary>

public class BeatbuddyDontBounceBack : MonoBehaviour
{
}
