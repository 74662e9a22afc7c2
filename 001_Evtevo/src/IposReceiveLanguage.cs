/*
 * Persists across scene loads and asks an Android Java class for the system language at start. It
 * then polls that class's static Language field every frame and passes each new value to
 * Localization.
 */
using System;
using UnityEngine;

public class IposReceiveLanguage : MonoBehaviour
{
	private string lastLanguage = String.Empty;
	private AndroidJavaClass jc;

	void Start ()
	{
		DontDestroyOnLoad(gameObject);
		jc = new AndroidJavaClass("com.evtevo.BReceiver");
		Debug.Log("Android class BReceiver: " + jc);
		jc.CallStatic("createInstance"); 
		// The current Unity activity is handed to the Java request, and both interop handles are
		// disposed right after the call.
		using(AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	    {
	        using(AndroidJavaObject jobj = jclass.GetStatic<AndroidJavaObject>("currentActivity"))
	        {
	            jc.CallStatic("requestLanguage", jobj);
	        }
	    }
	}
	
	void Update () {
	    string result = String.Empty;
	    if(jc != null)
	    {
	        result = jc.GetStatic<string>("Language");
	    }
	    // lastLanguage starts empty, and result stays empty without the Java class, so nothing is
	    // converted until a non-empty language arrives.
	    if(result != lastLanguage)
	    {
            Debug.Log("Ipos Language Received: " + result);
            Localization.instance.ConvertIposLanguage(result);
	    }
	    lastLanguage = result;
	}
}
