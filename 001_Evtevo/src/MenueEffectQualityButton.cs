/*
 * Maps a three-position slide button to effect quality in both directions. Indexes 0, 1 and 2
 * select Low, Medium and High through the graphics menu. SetQualitySettings turns a stored level
 * back into the slide button's start index. Any other index only logs an error, and a level
 * outside the three cases leaves the start index unchanged.
 */
using System;
using UnityEngine;


    public class MenueEffectQualityButton : MonoBehaviour
    {
        [SerializeField]
        private GraphicsMenu _graphicsMenuController;

        /// <summary>
        /// Invoked by Engine via EventListener
        /// </summary>
        /// <param name="index"></param>
        private void SlideButtonIndexChanged(int index)
        {
            switch (index)
            {
                // 0 is Low
                case 0:
                    _graphicsMenuController.SetEffectQuality(EffectQualityLevel.Low);
                    break;
                    // 1 is Medium
                case 1:
                    _graphicsMenuController.SetEffectQuality(EffectQualityLevel.Medium);
                    break;
                    // 2 is High
                case 2:
                    _graphicsMenuController.SetEffectQuality(EffectQualityLevel.High);
                    break;
                default:
                    Debug.LogError("Effects Quality Setting could not be changed: Wrong Index");
                    break;
            }
        }

        /// <summary>
        /// Sets the settings values that are stored in the registry
        /// </summary>
        public void SetQualitySettings(EffectQualityLevel effectQualityLevel)
        {
            // Fetched on each call, so a UISlideButtons must be on the same object.
            var slideButtons = GetComponent<UISlideButtons>();
            switch (effectQualityLevel)
            {
                case EffectQualityLevel.Low:
                    slideButtons.StartIndex = 0;
                    break;
                case EffectQualityLevel.Medium:
                    slideButtons.StartIndex = 1;
                    break;
                case EffectQualityLevel.High:
                    slideButtons.StartIndex = 2;
                    break;
            }
        }
    }
