using UnityEngine;

public class PlayerSpriteTurnOff : MonoBehaviour
{
    [SerializeField]
    private bool _turnOffSprite = false;
    [SerializeField]
    private GameObject _bBPlane = null;

    void Start()
    {
        if (_turnOffSprite)
        {
            if(_bBPlane)
            {
                _bBPlane.SetActive(false);
            }

            // Layer index becomes a bit mask, e.g. layer 9 gives 1 << 9 = 512.
            int spriteLayer = 1 << LayerMask.NameToLayer("Beatbuddy_Sprite");
            int oldCullingMask = Camera.main.cullingMask;

            // Removes the sprite layer from the main camera's culling mask, so it is hidden rather than
            // shown.
            Camera.main.cullingMask = oldCullingMask & ~spriteLayer;
        }
    }
}
