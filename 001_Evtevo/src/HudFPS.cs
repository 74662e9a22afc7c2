/*
 * Shows an averaged frame rate on an NGUI label, refreshed every updateInterval seconds.
 */
using UnityEngine;

public class HudFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;
	
    private float accum;
    private int frames;
    private float timeleft;

    public Ngui.UILabel Label;
	
    void Start()
    {
        Destroy(gameObject);
        timeleft = updateInterval;  
    }
	
    void Update()
    {
        timeleft -= Time.deltaTime;
        // Sums the per-frame rates scaled by timeScale. For example, 30 frames of 1/60 s in 0.5 s
        // give 1800 / 30, shown as 60.00 FPS.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;
		
        if (timeleft <= 0.0)
        {
            float fps = accum / frames;
            string format = string.Format("{0:F2} FPS", fps);
            Label.text = format;
			
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
    }
}
