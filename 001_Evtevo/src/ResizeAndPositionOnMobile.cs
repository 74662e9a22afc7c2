using UnityEngine;

public class ResizeAndPositionOnMobile : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
