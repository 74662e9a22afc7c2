/*
 * Declares no members beyond what Singleton<BlurManager> provides.
 */
using UnityEngine;  

public class BlurManager : Singleton<BlurManager> {

}
