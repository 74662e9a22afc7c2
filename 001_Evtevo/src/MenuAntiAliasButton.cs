using UnityEngine;


    public class MenuAntiAliasButton : MonoBehaviour
    {
        [SerializeField]
        private GraphicsMenu _graphicsMenuController;

        /// <summary>
        /// Invoked by Engine via EventListener
        /// </summary>
        /// <param name="index"></param>
        private void SlideButtonIndexChanged(int index)
        {
            // Slide button indices map directly to the filter state: 0 turns anti-aliasing off, 1
            // turns it on; any other index is logged and leaves the setting unchanged.
            switch (index)
            {
                // 0 is Off
                    case 0:
                        _graphicsMenuController.SetAntiAliasingFilter(false);
                   break;
                // 1 is On
                    case 1:
                        _graphicsMenuController.SetAntiAliasingFilter(true);
                   break;
                    default:
                        Debug.LogError("Effects Quality Setting could not be changed: Wrong Index");
                   break;
            }
        }

        /// <summary>
        /// Sets the settings values that are stored in the registry
        /// </summary>
        public void SetQualitySettings(bool filter)
        {
            var slideButtons = GetComponent<UISlideButtons>();
            // The inverse of the index mapping in SlideButtonIndexChanged, so the slider opens on
            // the stored state.
            slideButtons.StartIndex = filter ? 1 : 0;
        }
    }
