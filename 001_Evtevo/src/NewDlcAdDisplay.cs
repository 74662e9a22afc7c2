/*
 * Hides the new-DLC ad object every time this component is enabled.
 */
using UnityEngine;

public class NewDlcAdDisplay : MonoBehaviour 
{
    [SerializeField]
    private GameObject _newDlcAd;

    void OnEnable()
    {
        _newDlcAd.SetActive(false);
    }
}
