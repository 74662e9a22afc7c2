/*
 * Reads the selected slide button's text as a resolution and passes its width and height to the
 * graphics menu.
 */
using System;
using UnityEngine;


    public class MenueResolutionButton : MonoBehaviour
    {
        [SerializeField]
        private GraphicsMenu _graphicsMenuController;

        private UISlideButtons _resolutionSlideButton;

        private void Start()
        {
            _resolutionSlideButton = GetComponent<UISlideButtons>();
        }

        /// <summary>
        /// Invoked by Engine via EventListener
        /// </summary>
        /// <param name="index"></param>
        private void SlideButtonIndexChanged(int index)
        {
            string resolutionString = _resolutionSlideButton.SelectedButtonText;
            // Text must look like "1920 x 1080", which splitting on " x " turns into width and
            // height. Other text makes int.Parse or the array index throw.
            string[] tempStrArr = resolutionString.Split(new string[] { " x " }, StringSplitOptions.None);
            int width = int.Parse(tempStrArr[0]);
            int height = int.Parse(tempStrArr[1]);

            _graphicsMenuController.SetSelectedResolution(width, height);
        }
    }
