/*
 * Fills a popup with the InputDevice enum names, leaving out Undefined, and saves the chosen
 * device's enum value to PlayerPrefs.
 */
using System;
using System.Linq;
using UnityEngine;

public class InputDevicePopup : MonoBehaviour
{
    UIPopupList _popupList;
    void Start()
    {
        _popupList = GetComponent<UIPopupList>();
        _popupList.items = Enum.GetNames(typeof(InputDevice)).ToList();
        _popupList.items.Remove("Undefined");
        // The saved int is used as the list index; with nothing saved, index 0 selects the first
        // name.
        _popupList.selection = _popupList.items[PlayerPrefs.GetInt("InputDevice", 0)];
    }

    void OnSelectionChange(string item)
    {
        // Only exact enum names are parsed and saved.
        if(Enum.GetNames(typeof(InputDevice)).Contains(item))
        {
            InputDevice selection = (InputDevice)Enum.Parse(typeof(InputDevice), item);
            PlayerPrefs.SetInt("InputDevice", (int)selection);
        }
    }
}
