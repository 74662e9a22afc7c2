/*
 * Shows extras images fullscreen. Start clones one label object per extra, and each clone gets a
 * loader holding a 1-based image index. StartFullscreen loads the chosen image and fills the slide
 * buttons with the unlocked clones. A slide change unloads the previous image and loads the new
 * one. The back button unloads the current image, optionally after a delay, and re-selects its
 * thumbnail. CurrentIndex is the shared state, and it must point at the loaded image for every
 * unload step to release the right one.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuExtrasController : Singleton<MenuExtrasController> {
	[SerializeField]
	private int _currentIndex;
	
	public int CurrentIndex
	{
		get {return _currentIndex; }
		set {_currentIndex = value; }
	}
		
	[SerializeField]
	private UIPanel _panelFullscreen;


	[SerializeField]
	private UITexture _textureFullscreen;

	[SerializeField]
	private GameObject _backButtonFullscreen;

	[SerializeField]
	private MenueExtrasThumbnailController _tableExtras;
	
    [SerializeField]
    private UISlideButtons _slideButtonsFullscreen;

    [SerializeField]
    private GameObject _slideButtonsLabelFullscreen;

    [SerializeField]
    private int _extrasCount = 60;
	
    [SerializeField]
    private float _unloadImageDelay;

    private List<GameObject> _textureInstances = new List<GameObject>();

    void Start()
	{
        _slideButtonsFullscreen.EventListener = gameObject;

		UIEventListener.Get(_backButtonFullscreen).onClick += BackbuttonFullscreenOnClick;

        // Clones are stored at list position i-1 while their loader index is i. For example, list
        // entry 0 loads image 1.
        for (int i = 1; i <= _extrasCount; i++)
        {
            GameObject newInstance = Instantiate(_slideButtonsLabelFullscreen, _slideButtonsLabelFullscreen.transform.position, Quaternion.identity) as GameObject;
            newInstance.transform.parent = _slideButtonsLabelFullscreen.transform.parent;
            newInstance.transform.localScale = _slideButtonsLabelFullscreen.transform.localScale;
            newInstance.AddComponent<ExtrasLargeImageLoader>().ExtraImageIndex = i;
            _textureInstances.Add(newInstance);
        }
	}
	
	public void StartFullscreen(int index, int unlockedItems)
	{
        CurrentIndex = index;
        _textureInstances[CurrentIndex].GetComponent<ExtrasLargeImageLoader>().LoadImage();

        // Only the first unlockedItems clones become slide buttons, so the unlocked extras must be
        // the lowest indices.
        for (int i = 0; i < unlockedItems; i++)
		{
			_slideButtonsFullscreen.AddButton(_textureInstances[i]);
		}
        _slideButtonsFullscreen.StartIndex = index;
	}
			
	public void BackbuttonFullscreenOnClick(GameObject go)
	{
        if (_unloadImageDelay > 0)
        {
            // With a positive delay the unload runs later and reads CurrentIndex at that moment,
            // not at the click.
            this.DelayExec(_unloadImageDelay, () => { UnloadLastImage(); });
        }
        else
        {
            UnloadLastImage();
        }
    }
	
    private void UnloadLastImage()
    {
        _textureInstances[CurrentIndex].GetComponent<ExtrasLargeImageLoader>().UnloadImage();
        _tableExtras.HoverThumbnail(CurrentIndex);
        _slideButtonsFullscreen.ClearButtons();
    }

    public void SlideButtonIndexChanged(int index)
    {
        // Unloads before CurrentIndex changes, so the image released is the one that was shown.
        _textureInstances[CurrentIndex].GetComponent<ExtrasLargeImageLoader>().UnloadImage();
        CurrentIndex = index;
        _textureInstances[CurrentIndex].GetComponent<ExtrasLargeImageLoader>().LoadImage();
    }
}
