/*
 * Streams a section of the level in and out as the player passes through its trigger box. Entering
 * activates the direct children one per frame in a coroutine; leaving disables every other
 * behaviour below this object. Every part not marked first disables itself in its first Update,
 * after Start has recorded the direct children. The _canLoadAsync flag makes a running load
 * coroutine skip its work while Enable toggles the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class LevelPart : MonoBehaviour
{
    [SerializeField]
    private bool _isFirstLevelPart;

    private List<GameObject> _groupObjects;

    [SerializeField]
    private Color _color = Color.grey;

    private bool _canLoadAsync = true;
    
    // Use this for initialization
    void Start()
    {
        collider.isTrigger = true;
        
        var children = gameObject.GetComponentsInChildren<Transform>();

        _groupObjects = new List<GameObject>();

        for (var i = 0; i < children.Length; ++i)
        {
            var child = children[i];
            
            // Only direct children are kept; GetComponentsInChildren also returns this transform
            // and deeper descendants.
            if (child != null && child.parent == transform)
            {
                _groupObjects.Add(child.gameObject);
            }
        }
	}

    private bool _start = true;
    void Update()
    {
        if (_start && !_isFirstLevelPart)
        {
            _start = false;
            Enable(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject != PlayerInteractions.Instance.Player) return;
        
        StartCoroutine("EnableAsync", true);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject != PlayerInteractions.Instance.Player) return;
        
        Enable(false);
        
    }

    void OnDrawGizmos()
    {
        Gizmos.color = _color;
        Gizmos.DrawWireCube(collider.bounds.center, collider.bounds.size);
    }

    public void ReloadLevelPart()
    {
        Enable(false);

        Enable(true);
    }

    public Color GetColor()
    {
        return _color;
    }

    IEnumerator EnableAsync(bool enabled)
    {
        for (var i = 0; i < _groupObjects.Count; ++i)
        {
            // Waits a frame before each child, so activation is spread over frames, one child per
            // frame.
            yield return null;

            if (!_canLoadAsync) continue;

            var o = _groupObjects[i];
            if(o == null) continue;

            o.SetActive(true);
            var mbs = o.GetComponentsInChildren<MonoBehaviour>();

            for (var j = 0; j < mbs.Length; ++j)
            {
                var mb = mbs[j];
                if(mb == null) continue;

                mb.enabled = enabled;
            }
        }
    }

    void Enable(bool enabled)
    {
        if (enabled)
        {
            _canLoadAsync = false;
            gameObject.SetActive(true);
            _canLoadAsync = true;
        }

        var mbs = GetComponentsInChildren<MonoBehaviour>();

        for (var j = 0; j < mbs.Length; ++j)
        {
            var mb = mbs[j];
            if(mb == this || mb == null) continue;

            mb.enabled = enabled;
        }

        if (!enabled)
        {
            _canLoadAsync = false;
            // Deactivating stops coroutines running on this object, so a pending EnableAsync ends;
            // reactivating keeps the trigger collider live for the player's next entry.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
            _canLoadAsync = true;
        }
     }
}
