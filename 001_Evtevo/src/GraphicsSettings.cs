/*
 * Selects which depth-of-field effect and whether CustomDepthTexture run, according to an effect
 * quality level. OnEnable stores itself in the static instance, finds missing effects on the same
 * object and applies GameSettings.EffectQuality. High turns on the scatter DOF, Medium turns on
 * DepthOfField34, and Low disables all three. DetectQualityLevel estimates a level by comparing
 * the GPU fill rate with the fill rate a screen size and frame rate need.
 */
using UnityEngine;

public class GraphicsSettings : MonoBehaviour {

	public DepthOfFieldScatter dof;
	public DepthOfField34 dof34;
	public CustomDepthTexture cdt;
	
	public static GraphicsSettings instance;

	public GraphicsSettings()
	{
		
	}
	
	void OnEnable () {

		instance = this;

		if(dof==null) dof = this.gameObject.GetComponent<DepthOfFieldScatter>();
		if(dof34==null) dof34 = this.gameObject.GetComponent<DepthOfField34>();
		if(cdt==null) cdt = this.gameObject.GetComponent<CustomDepthTexture>();

		if(dof!=null)
		{
			// The scatter DOF focuses on the object tagged Player.
			dof.focalTransform = GameObject.FindGameObjectWithTag("Player").transform;
		}

		UpdateSettings(GameSettings.EffectQuality);
	}

	void EnableHighQualitySettings()
	{
		if(dof34!=null) dof34.enabled = false;
		if(dof!=null) dof.enabled = true;
		if(cdt!=null) cdt.enabled = true;
	}

	void EnableMediumQualitySettings()
	{
		if(dof!=null) dof.enabled = false;
		if(dof34!=null) dof34.enabled = true;
		if(cdt!=null) cdt.enabled = true;

	}

	void EnableLowQualitySettings()
	{
		if(dof34!=null) dof34.enabled = false;
		if(dof!=null) dof.enabled = false;
		if(cdt!=null) cdt.enabled = false;

	}
	//Called when changing the config settings for the effects and stuff
	public static void UpdateSettings(EffectQualityLevel qualityLevel){
		// Before any instance is enabled this does nothing, and so does a level other than the
		// three handled.
		if(instance == null) return;
		switch(qualityLevel) {
	   	  case EffectQualityLevel.High:
				instance.EnableHighQualitySettings();
		      break;
	      case EffectQualityLevel.Medium:
				instance.EnableMediumQualitySettings();
		      break;
	   	  case EffectQualityLevel.Low:
				instance.EnableLowQualitySettings();
		      break;
		}
	}
	
	/// <summary>
	/// This overload defaults to 60 frames per second, while the three-argument one defaults to 30.
	/// </summary>
	public static EffectQualityLevel DetectQualityLevel(int targetFrameRate = 60)
	{
		return DetectQualityLevel(Screen.width, Screen.height, targetFrameRate);
	}

	public static EffectQualityLevel DetectQualityLevel(int screenWidth, int screeHeight, int minFrameRate = 30) 
	{
		
		int fillrate = SystemInfo.graphicsPixelFillrate;
		// A negative fill rate, reported when the GPU value is unknown, falls back to Medium.
		if(fillrate < 0)
		{
			return EffectQualityLevel.Medium;
			
		}

		// The needed rate is in megapixels per second. At 1920x1080 and 30 fps, 62,208,000 /
		// 1,000,000 gives 62 after integer division.
		int fillRateNeeded = screenWidth*screeHeight*minFrameRate/1000000;
		
		// The ratio picks the level: below 30 is Low, below 60 is Medium, otherwise High. A fill
		// rate of 2000 against 62 gives about 32.3, so Medium.
		float modifier = (float)fillrate / fillRateNeeded; 

		if(modifier < 30) 
		{
			return EffectQualityLevel.Low;
		}else if(modifier < 60)
		{
			return EffectQualityLevel.Medium;
		}else
		{
		 	return EffectQualityLevel.High;
		}
	}
}
