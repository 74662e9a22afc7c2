/*
 * Empty component: its click handler has no code and does nothing.
 */
using UnityEngine;

    public class MenuDLCButton : MonoBehaviour
    {
        void OnClick()
        {
        }
    }
