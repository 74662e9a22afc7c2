/*
 * Singleton component with no members beyond those Singleton provides.
 */
using UnityEngine;


public class PostEffectManager : Singleton<PostEffectManager> {

}
