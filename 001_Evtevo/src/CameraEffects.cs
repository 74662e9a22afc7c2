/*
 * Lets the numeric keypad switch post-processing effects on and off at run time. Start looks up
 * seven effects on the main camera and two on a second camera found by tag. Update flips a
 * component's enabled flag when its key is pressed. Keys 1 to 7 control the main camera's effects
 * and keys 8 and 9 control the second camera's.
 */
using UnityEngine;

public class CameraEffects : MonoBehaviour
{
    DepthOfFieldScatter dof;
    FastBloom bloom;
    PointLightShafts pls;
    AntialiasingAsPostEffect aafx;
    GrayscaleEffect gray;
    Vignetting vig;
    ScreenOverlay overlay;
    //beatbuddy
    AntialiasingAsPostEffect bbaafx;
    Bloom bbbloom;
    // Use this for initialization
    void Start ()
    {
        // GetComponent yields null for an absent effect, and the null checks in Update then make
        // that key do nothing.
        dof = Camera.main.GetComponent<DepthOfFieldScatter>();
        bloom = Camera.main.GetComponent<FastBloom>();
        pls = Camera.main.GetComponent<PointLightShafts>();
        aafx = Camera.main.GetComponent<AntialiasingAsPostEffect>();
        gray = Camera.main.GetComponent<GrayscaleEffect>();
        vig = Camera.main.GetComponent<Vignetting>();
        overlay = Camera.main.GetComponent<ScreenOverlay>();
        var bbCamera = GameObject.FindGameObjectWithTag("BeatbuddyCamera");
        // Without a camera carrying this tag, the two fields below stay null, so keys 8 and 9 are
        // inert.
        if (bbCamera == null)
            return;
        bbaafx = bbCamera.GetComponent<AntialiasingAsPostEffect>();
        bbbloom = bbCamera.GetComponent<Bloom>();
    }

    void Awake()
    {

        // Logs the GPU fill rate in megapixels per second at startup, the same figure
        // GraphicsSettings.DetectQualityLevel works from.
        Debug.LogError("GPU-Fillrate: " + SystemInfo.graphicsPixelFillrate + " MPix/s");
    }

    // Update is called once per frame
    void Update()
    {
            // GetKeyDown is true only in the frame the key goes down, so holding a key flips the
            // effect once, not every frame.
            if(Input.GetKeyDown(KeyCode.Keypad1)
           && dof != null)
        {
            dof.enabled = !(dof.enabled);
        }
        if (Input.GetKeyDown(KeyCode.Keypad2)
                   && bloom != null)
        {
            bloom.enabled = !(bloom.enabled);
        }
        if (Input.GetKeyDown(KeyCode.Keypad3)
                  && pls != null)
        {
            pls.enabled = !(pls.enabled);
        }
        if (Input.GetKeyDown(KeyCode.Keypad4)
                  && aafx != null)
        {
            aafx.enabled = !(aafx.enabled);
        }
        if (Input.GetKeyDown(KeyCode.Keypad5)
                  && gray != null)
        {
            gray.enabled = !(gray.enabled);
        }

        if (Input.GetKeyDown(KeyCode.Keypad6)
                  && vig != null)
        {
            vig.enabled = !(vig.enabled);
        }
        if (Input.GetKeyDown(KeyCode.Keypad7)
                  && overlay != null)
        {
            overlay.enabled = !(overlay.enabled);
        }
        //BB
        if (Input.GetKeyDown(KeyCode.Keypad8)
                 && bbaafx != null)
        {
            bbaafx.enabled = !(bbaafx.enabled);
        }
        if (Input.GetKeyDown(KeyCode.Keypad9)
                 && bbbloom != null)
        {
            bbbloom.enabled = !(bbbloom.enabled);
        }
    }
}
