/*
 * Scales a UI dot from 7 to 37 units by the overheat fraction of the first overheat protection
 * under the beatmobile. It destroys its own object when none exists.
 */
using UnityEngine;

public class BeatmobileGunOverheatDisplayNew : MonoBehaviour
{
    [SerializeField]
    private UIWidget _dot;

    private BeatmobileGunOverheatProtection _overheatProtection;

    private Vector3 _maxScale = new Vector3(37, 37, 0);
    private Vector3 _minScale = new Vector3(7, 7, 0);

    void Start()
    {
        var overheats = PlayerInteractions.Instance.Beatmobile.GetComponentsInChildren<BeatmobileGunOverheatProtection>(true);
        if (overheats.Length == 0)
        {
            Destroy(gameObject);
        }
        else
        {
            _overheatProtection = overheats[0];
        }
    }

    void OnDestroy()
    {
    }

    void Update()
    {
        // Example: overheat 0.5 gives a scale of 22 on x and y.
        _dot.transform.localScale = Vector3.Lerp(_minScale, _maxScale, _overheatProtection.Overheat);
    }
}
