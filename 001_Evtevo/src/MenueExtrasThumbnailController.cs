/*
 * Runs the extras thumbnail grid. On enable it counts the unlocked extras from the level records,
 * enables that many leading thumbnails and disables the rest. Each locked thumbnail is covered
 * with a lock sprite taken from a pool. Clicking a thumbnail opens MenuExtrasController fullscreen
 * at that thumbnail's position with the unlocked count, and hovering sets the controller's current
 * index. On disable, every placed lock is detached, hidden and returned to the pool for the next
 * enable. _thumbIndex, filled in Start, maps each thumbnail to its array position and backs both
 * lookups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Managers;

public class MenueExtrasThumbnailController : MonoBehaviour 
{
    /// <summary>
    /// _thumbnails and _uiSprites are indexed in parallel, so the thumbnail at position i uses
    /// sprite i.
    /// </summary>
    public GameObject[] _thumbnails;
    public UISprite[] _uiSprites;

    public UIAtlas _atlas;

    public Vector3 _labelSize;

	[SerializeField]
	private GameObject _lock;
	
	public GameObject _backButton;

	[SerializeField]
	private GameObject _labelExtras;
	
	[Range(0, 60)]
	[SerializeField]
	private int _debugUnlockImages = 0;
	
	void Start()
	{
		int index = 0;
		foreach (var thumbnail in _thumbnails)
		{
			
			_thumbIndex.Add(thumbnail, index++);
		
    		UIEventListener.Get(thumbnail).onClick += ThumbnailClick;
		}

        // The template lock stays invisible. Only the copies placed under locked thumbnails are
        // shown.
        var sprite = _lock.GetComponent<UISprite>();
        sprite.alpha = 0;
	}

    private int _unlockedItems;

    private void OnEnable()
    {
        _unlockedItems = GetUnockedItemCount();
        
        // still needed to set the state because of problems with hover in fullscreen mode
        for (int index = 0; index < _unlockedItems; index++)
        {
            _uiSprites[index].color = Color.white;

	        // UIButton lookups are cached per thumbnail across enables, so GetComponent runs once
	        // for each.
	        if(!_uiButtonCache.ContainsKey(_thumbnails[index]))
	        {
		        _uiButtonCache.Add(_thumbnails[index], _thumbnails[index].GetComponent<UIButton>());
	        }
            _uiButtonCache[_thumbnails[index]].Enable(true);
        }


        // Locked positions start right after the unlocked ones, so unlocking fills the grid from
        // the front.
        for (int index = _unlockedItems; index < _thumbnails.Length; index++)
        {
	        if(!_uiButtonCache.ContainsKey(_thumbnails[index]))
	        {
		        _uiButtonCache.Add(_thumbnails[index], _thumbnails[index].GetComponent<UIButton>());
	        }
            _uiButtonCache[_thumbnails[index]].Enable(false);
			GameObject lockInstance;
			// Reuses a pooled lock from an earlier disable before instantiating a new one.
			if(_lockInstancesAvailable.Count == 0)
			{
				lockInstance = Instantiate(_lock, Vector3.zero, Quaternion.identity) as GameObject;
			}
			else
			{
				lockInstance = _lockInstancesAvailable[0];
				_lockInstancesAvailable.RemoveAt(0);
			}
			// Copies the loop variable, because a for-loop variable is shared by every deferred
			// lambda.
			var localIndex = index;
			// Parenting, scaling and showing are deferred through DelayExec, but the lock is added
			// to _lockInstances at once, so OnDisable can reclaim it.
			this.DelayExec(0, () => 
			{
				lockInstance.SetActive(true);
				lockInstance.transform.parent = _thumbnails[localIndex].transform;
				lockInstance.transform.localScale = _lock.transform.localScale;
				lockInstance.transform.rotation = _thumbnails[localIndex].transform.rotation;
				lockInstance.transform.localPosition = Vector3.zero;
	
	            lockInstance.GetComponent<UISprite>().alpha = 1;
	            // The thumbnail's own sprite is hidden under the visible lock.
	            _uiSprites[localIndex].alpha = 0;
			});
			_lockInstances.Add(lockInstance);
        }

		// With nothing unlocked, selection moves to the back button after 0.1 seconds.
		if(_unlockedItems == 0)
		{
            // Hack fuer falsch Ui Camera Koordinatensystem
			this.DelayExec(0.1f, () => {UICamera.selectedObject = _backButton;});
		}
    }

	private void OnDisable()
	{
		// Locks are moved to the pool before the list is cleared, so none are lost between
		// enables.
		_lockInstancesAvailable.AddRange(_lockInstances);
		foreach (var lockInstance in _lockInstances)
		{
			lockInstance.transform.parent = null;
			lockInstance.SetActive(false);
		}
		_lockInstances.Clear();
	}


    /// <summary>
    /// For levels 1 to 6, multiplies the share of beatpoints earned by 10, truncates it and sums
    /// the results. For example, 7 of 20 beatpoints gives 0.35, times 10 is 3.5, which truncates to
    /// 3. A level with zero total beatpoints adds 0, and a full level adds 10, so six full levels
    /// give 60.
    /// </summary>
    int GetUnockedItemCount()
    {
        // get level records --------------------------------


        float _1bullet = 0.0f;

        if (PlayerLevelRecords.GetTotalLevelBeatpoints(1) > 0)
        {
            _1bullet = PlayerLevelRecords.GetBeatpoints(1) / (float)PlayerLevelRecords.GetTotalLevelBeatpoints(1);
        }

        float _2wolves = 0.0f;

        if (PlayerLevelRecords.GetTotalLevelBeatpoints(2) > 0)
        {
            _2wolves = PlayerLevelRecords.GetBeatpoints(2) / (float)PlayerLevelRecords.GetTotalLevelBeatpoints(2);
        }

        float _3burning = 0.0f;

        if (PlayerLevelRecords.GetTotalLevelBeatpoints(3) > 0)
        {
            _3burning = PlayerLevelRecords.GetBeatpoints(3) / (float)PlayerLevelRecords.GetTotalLevelBeatpoints(3);
        }

        float _4shock = 0.0f;

        if (PlayerLevelRecords.GetTotalLevelBeatpoints(4) > 0)
        {
            _4shock = PlayerLevelRecords.GetBeatpoints(4) / (float)PlayerLevelRecords.GetTotalLevelBeatpoints(4);
        }

        float _5vents = 0.0f;

        if (PlayerLevelRecords.GetTotalLevelBeatpoints(5) > 0)
        {
            _5vents = PlayerLevelRecords.GetBeatpoints(5) / (float)PlayerLevelRecords.GetTotalLevelBeatpoints(5);
        }

        float _6 = 0.0f;

        if (PlayerLevelRecords.GetTotalLevelBeatpoints(6) > 0)
        {
            _6 = PlayerLevelRecords.GetBeatpoints(6) / (float)PlayerLevelRecords.GetTotalLevelBeatpoints(6);
        }



        // ---------------------------------------------

        var levelProgress1 = (int)(_1bullet * 10);
        var levelProgress2 = (int)(_2wolves * 10);
        var levelProgress3 = (int)(_3burning * 10);
        var levelProgress4 = (int)(_4shock * 10);
        var levelProgress5 = (int)(_5vents * 10);
        var levelProgress6 = (int)(_6 * 10);

        return levelProgress1 + levelProgress2 + levelProgress3 + levelProgress4 + levelProgress5 + levelProgress6;
    }

    void Update()
    {
    }
	
    public void ThumbnailClick(GameObject go)
    {
        int index;
        // If go is unknown, TryGetValue leaves index at 0, so the first extra opens.
        if (!_thumbIndex.TryGetValue(go, out index))
        {
            Debug.Log("ThumbIndexCouldNot be found");
        }
        MenuExtrasController.Instance.StartFullscreen(index, _unlockedItems);
    }

    private Dictionary<GameObject,int> _thumbIndex = new Dictionary<GameObject, int>();
	private List<GameObject> _lockInstances = new List<GameObject>();
	private List<GameObject> _lockInstancesAvailable = new List<GameObject>();
	private Dictionary<GameObject, UIButton> _uiButtonCache = new Dictionary<GameObject, UIButton>();
	
    /// <summary>
    /// Linear search by value. It selects the first thumbnail whose position matches, or nothing if
    /// none matches.
    /// </summary>
    public void HoverThumbnail(int index)
    {
        foreach (var thumbIndex in _thumbIndex)
        {
            if (thumbIndex.Value == index)
            {
                UICamera.selectedObject = thumbIndex.Key;
                return;
            }
        }
    }
    public void ThumbnailHover(GameObject go, bool state)
    {
        // Only hover-in events change the controller's index; hover-out is ignored. An unknown
        // object sets the index to 0.
        if (state == false)
        {
            return;
        }
        int index;
        if (!_thumbIndex.TryGetValue(go, out index))
        {
            Debug.Log("ThumbIndexCouldNot be found");
        }

        MenuExtrasController.Instance.CurrentIndex = index;



    }
}
