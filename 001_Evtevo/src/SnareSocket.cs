/*
 * A socket that plugs register with when they enter its trigger, and that raises events when a
 * plug is inserted or removed. It links itself to a BubbleSource on its parent. When a bubble
 * reaches the end and the option is set, the inserted plug is converted to a fixed plug, once per
 * socket. It saves nothing, but on Load it looks for a nearby plug to register with again. The
 * player's CanDestroyBubbles is disabled while the player is inside the trigger.
 */
using System.Linq;
using UnityEngine;

public class SnareSocket : MonoBehaviour, ISaveLoad, ISocket
{
    [SerializeField]
    private GameObject _onPlugInserted;

    [SerializeField]
    private GameObject _onPlugRemoved;

    [SerializeField]
    private GameObject _onHiglightStart;

    [SerializeField]
    private GameObject _onHiglightEnd;

    [SerializeField]
    [InspectorComment("Fades out Snare Plug when first Bubble hits Socket")]
    private bool _fadeOutSnarePlug;

    [InspectorReadOnly]
    [SerializeField]
    private int _saveLoadId;

    [InspectorComment("A higher number means this will be loaded later.")]
    [SerializeField]
    private int _loadPriority;

    [SerializeField]
    private bool _ignorePlugs;

    [SerializeField]
    private float _fadeOutTime = 1f;

    private bool _plugInserted;
    private SnarePlug _registeredPlug;
    private bool _destroyed;
    private Pickup _plug;
    private BubbleSource _bubbleSource;
    private bool _fadeOutTriggered;

    private void OnTriggerEnter(Collider other)
    {
        var snarePlug = other.gameObject.GetComponent<SnarePlug>();
        if(snarePlug != null && !_ignorePlugs)
        {
            snarePlug.RegisterSocket(this);
            // Remembers the last registered plug so OnDestroy can unregister it.
            _registeredPlug = snarePlug;
        }

        if(other.collider == PlayerInteractions.Instance.Beatbuddy.collider)
        {
            other.GetComponent<CanDestroyBubbles>().enabled = false;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        var snarePlug = other.gameObject.GetComponent<SnarePlug>();
        if(snarePlug != null && !_ignorePlugs)
        {

            // An inserted plug stays registered when its trigger contact ends; any other plug that
            // leaves is unregistered.
            if(!_plugInserted || _plug != snarePlug)
            {
                snarePlug.UnregisterSocket(this);
                _registeredPlug = null;
            }
        }

        if(other.collider == PlayerInteractions.Instance.Beatbuddy.collider)
        {
            other.GetComponent<CanDestroyBubbles>().enabled = true;
        }
    }

    #region ISaveLoadObject
    public int LoadPriority
    {
        get { return _loadPriority; }
        set { _loadPriority = value; }
    }

    public int SaveLoadID
    {
        get { return _saveLoadId; }
        set { _saveLoadId = value; }
    }

    /// <summary>
    /// Nothing is stored, but Load still runs and rebuilds the plug link from positions.
    /// </summary>
    public SaveDataHolder Save()
    {
        return null;
    }

    public void Load(SaveDataHolder savedData, bool fromCheckpoint)
    {
        //A new socket can be spawned and removed on rewind, Then we would have a null reference
        if(_destroyed || gameObject == null)
        {
            return;
        }

        // Takes the first SnarePlug among colliders within 2 units of the socket. The result
        // depends on plug positions at the moment this runs, so the LoadPriority order relative to
        // the plugs matters.
        var plug = Physics.OverlapSphere(transform.position, 2.0f).Select(hit => hit.GetComponent<SnarePlug>()).FirstOrDefault( s => s != null);
        if(plug != null)
        {
            plug.RegisterSocket(this);
            _registeredPlug = plug;
        }
    }

    #endregion

    #region ISocket
    /// <summary>
    /// transform.parent must exist; a missing BubbleSource is only logged. A found source gets a
    /// back-reference to this socket.
    /// </summary>
    private void Start()
    {
        SaveManager.Register(this);

        _bubbleSource = transform.parent.GetComponent<BubbleSource>();
        
        if (_bubbleSource == null)
        {
            Debug.LogError("Bubble Source not Found in Snare Socket", this.gameObject);
        }
        else
        {
            _bubbleSource.OnBubbleReachedEnd += OnBubbleReachedEnd;
            _fadeOutTriggered = false;
            _bubbleSource.Socket = this;
        }
    }

    private void OnDisable()
    {
        if (_bubbleSource != null)
        {
            _bubbleSource.OnBubbleReachedEnd -= OnBubbleReachedEnd;
        }
    }

    /// <summary>
    /// _destroyed lets a Load that arrives later return early.
    /// </summary>
    private void OnDestroy()
    {
        _destroyed = true;

        if (_registeredPlug != null)
        {
            _registeredPlug.UnregisterSocket(this);
        }
    }

    /// <summary>
    /// Only the first bubble end that finds a plug inserted converts it, using _fadeOutTime. The
    /// inserted pickup is cast to SnarePlug.
    /// </summary>
    private void OnBubbleReachedEnd()
    {
        if (_fadeOutSnarePlug && !_fadeOutTriggered && _plug != null)
        {
            var snarePlug = (SnarePlug)_plug;
            snarePlug.ConvertToFixedSnarePlug(_fadeOutTime);
            _fadeOutTriggered = true;
        }
    }

    /// <summary>
    /// The socket's collider must be a SphereCollider for this cast.
    /// </summary>
    public float MagnetRange
    {
        get { return ((SphereCollider)collider).radius; }
    }

    public bool PlugInserted
    {
        get { return _plugInserted; }
    }

    public Pickup InsertedPickup
    {
        get { return _plug; }
    }

    public void Highlight(bool highlight)
    {
        if(highlight)
        {
            _onHiglightStart.Trigger(this);
        }
        else
        {
            _onHiglightEnd.Trigger(this);
        }
    }

    /// <summary>
    /// An insert while the socket is occupied is ignored. A broken plug still occupies the socket
    /// but raises no insertion event, so directed mode is not activated for it.
    /// </summary>
    public void InsertPlug(Pickup plug)
    {
        if(!_plugInserted)
        {
            _plugInserted = true;
            _plug = plug;

            var snarePlug = (SnarePlug)plug;
            if (!snarePlug.BrokenPlug)
            {
                _onPlugInserted.Trigger(this, new SnareStreamData(true));
            }
        }
    }

    /// <summary>
    /// Every removal from an occupied socket raises the event with directed mode off.
    /// </summary>
    public void RemovePlug(Pickup plug)
    {
        if(_plugInserted)
        {
            _plugInserted = false;
            _plug = null;

            _onPlugRemoved.Trigger(this, new SnareStreamData(false));
        }
    }

    /// <summary>
    /// Returns null when the socket is empty; otherwise it returns the inserted pickup cast to
    /// SnarePlug.
    /// </summary>
    public SnarePlug GetSnarePlug()
    {
        if (_plug != null)
        {
            var snarePlug = (SnarePlug)_plug;

            return snarePlug;
        }

        return null;
    }
    #endregion
}
