/*
 * A carryable plug that fits into snare sockets and can be turned into a fixed plug. Its gravity
 * is on only while the player is inside a ReactOnPlayerDistance range, so an untouched plug hangs
 * in place the rest of the time. A fixed plug never has gravity turned on and skips the base
 * physics step. Picking up, dropping, highlighting and insertion switch a CanDestroyBubbles
 * component on and off. Save stores a position and type, and Load restores them after the
 * pre-respawn hook has frozen the body and disabled the collider.
 */
using UnityEngine;

public class SnarePlug : Pickup, ISaveLoad
{
    [SerializeField]
    private GameObject _onHiglightStart;

    [SerializeField]
    private GameObject _onHiglightEnd;

    [SerializeField]
    [InspectorReadOnly]
    private int _saveLoadId;

    [SerializeField]
    private LayerMask _collisionLayers;

    [SerializeField]
    [InspectorComment("A higher number means this will be loaded later.")]
    private int _loadPriority;

    [InspectorComment("Always respawn at start position, except when transformed into a fixed plug.")]
    [SerializeField]
    private bool _alwaysRespawnAtStart;

    [SerializeField]
    private GameObject _onConvertToFixedPlug;

    /// <summary>
    /// Cross-faded against _standardSnarePlugRenderer on conversion and on Load. Conversion needs
    /// both renderers set.
    /// </summary>
    [HideInInspector]
    public GameObject _fixedSnarePlugRenderer;

    /// <summary>
    /// Only values above zero override the component's react distance; zero keeps the component's
    /// own distance.
    /// </summary>
    public float _overrideReactOnPlayerDistance = 0f;

    [HideInInspector]
    public GameObject _standardSnarePlugRenderer;

    [HideInInspector]
    public SnarePlugType _type;

    private CanDestroyBubbles _bubbleDestroyer;
    private bool _highlighting;
    private bool _pluggedIn;
    private Vector3 _startPosition;
    private ReactOnPlayerDistance _reactOnPlayerDistanceComp;
    private bool _kinematicStateOnRespawn;

    public bool BrokenPlug
    {
        get
        {
            return _type == SnarePlugType.Broken;
        }
    }

    public enum SnarePlugType
    {
        Standard = 0, Fixed, Broken
    }

    /// <summary>
    /// Calling the exit handler with null before the component exists puts the plug into its
    /// out-of-range state at once: gravity off and, if the plug is loose, velocity cleared. An
    /// attached ReactOnPlayerDistance is reused instead of a second one being added.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        _bubbleDestroyer = gameObject.GetComponent<CanDestroyBubbles>();

        SaveManager.Register(this);
        // The start position is the fallback for Save, so it must be read before the plug can
        // move.
        _startPosition = rigidbody.position;

        ReactOnPlayerDistanceTriggerExit(null);
        _reactOnPlayerDistanceComp = gameObject.GetComponent<ReactOnPlayerDistance>() == null ?
            gameObject.AddComponent<ReactOnPlayerDistance>() : GetComponent<ReactOnPlayerDistance>();
        if (_overrideReactOnPlayerDistance > 0)
        {
            _reactOnPlayerDistanceComp.OverrideReactDistance(_overrideReactOnPlayerDistance);
        }
        _reactOnPlayerDistanceComp.TriggerEnter += ReactOnPlayerDistanceTriggerEnter;
        _reactOnPlayerDistanceComp.TriggerExit += ReactOnPlayerDistanceTriggerExit;

        if(_type == SnarePlugType.Fixed)
        {
            rigidbody.useGravity = false;
        }
    }

    /// <summary>
    /// Subscribed only while enabled, so a disabled plug is not frozen by a respawn.
    /// </summary>
    private void OnEnable()
    {
        DieHelper.PreRespawn += DieHelperOnPreRespawn;
    }

    private void OnDisable()
    {
        DieHelper.PreRespawn -= DieHelperOnPreRespawn;
    }

    /// <summary>
    /// Fixed plugs skip the base physics step entirely.
    /// </summary>
    protected override void FixedUpdate()
    {
        if(_type == SnarePlugType.Fixed)
        {
            return;
        }
        base.FixedUpdate();
    }

    /// <summary>
    /// Turns off the base class's _checkDontGoThroughThings and switches to Fixed. From then on,
    /// FixedUpdate skips the base step, the distance triggers never turn gravity on, and Load does
    /// not drop the plug. The renderer swap is a crossfade over fadeTime. If either renderer is
    /// missing, only an error is logged, but the type still changes.
    /// </summary>
    public void ConvertToFixedSnarePlug(float fadeTime)
    {
        _checkDontGoThroughThings = false;
        _type = SnarePlugType.Fixed;
        _onConvertToFixedPlug.Trigger(this);

        if(_standardSnarePlugRenderer != null && _fixedSnarePlugRenderer != null)
        {
            GameObjectFadeManager.Instance.AddFade(_standardSnarePlugRenderer, fadeTime, GameObjectFadeManager.Fade.Out, true, GameObjectActivatorFadeSingle.ActivationType.Parent);
            GameObjectFadeManager.Instance.AddFade(_fixedSnarePlugRenderer, fadeTime, GameObjectFadeManager.Fade.In, true, GameObjectActivatorFadeSingle.ActivationType.Parent);
        }
        else
        {
            Debug.LogError("Standard Snare Plug Renderer or Fixed Snare Plug Renderer not found to fade In or Out", this.gameObject);
        }
    }

    /// <summary>
    /// A kinematic body is made dynamic before the base pickup runs, and bubble destroying is off
    /// while the plug is carried.
    /// </summary>
    protected override void PickUp()
    {
        if(rigidbody.isKinematic)
        {
            rigidbody.isKinematic = false;
        }

        base.PickUp();

        if(_bubbleDestroyer != null)
        {
            _bubbleDestroyer.Active = false;
        }
    }

    /// <summary>
    /// A drop with velocity turns gravity on at once, without waiting for the distance trigger.
    /// Load uses the no-velocity form, so gravity stays as the triggers left it.
    /// </summary>
    protected override void Drop(bool giveVelocity = true)
    {
        base.Drop(giveVelocity);

        if(_bubbleDestroyer != null)
        {
            _bubbleDestroyer.Active = true;
        }

        if(giveVelocity)
        {
            rigidbody.useGravity = true;
        }
    }

    /// <summary>
    /// Highlighting is edge-triggered: it starts once when an empty socket is near and ends once
    /// when the socket leaves or fills. The end goes to _lastSocket because _socketNearby may
    /// already be null then. Bubble destroying is allowed only when no socket is nearby, whatever
    /// the highlight state.
    /// </summary>
    protected override void CheckHighlight()
    {
        if(!_highlighting && _socketNearby != null && !_socketNearby.PlugInserted)
        {
            _highlighting = true;
            _onHiglightStart.Trigger(this);
            _socketNearby.Highlight(true);
        }
        else if(_highlighting)
        {
            if(_socketNearby == null || _socketNearby.PlugInserted)
            {
                _highlighting = false;
                _onHiglightEnd.Trigger(this);
                ((ISocket)_lastSocket).Highlight(false);
            }
        }

        if(_bubbleDestroyer != null)
        {
            _bubbleDestroyer.Active = _socketNearby == null;
        }
    }

    /// <summary>
    /// While inserted, the plug neither destroys bubbles nor runs the pass-through check. Removal
    /// brings back the check but leaves bubble destroying to the next Drop or CheckHighlight.
    /// </summary>
    protected override void PlugInserted()
    {
        base.PlugInserted();

        if(_bubbleDestroyer != null)
        {
            _bubbleDestroyer.Active = false;
        }
        _pluggedIn = true;
        _checkDontGoThroughThings = false;
    }

    protected override void PlugRemoved()
    {
        base.PlugRemoved();

        _pluggedIn = false;
        _checkDontGoThroughThings = true;
    }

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
    /// The current position is kept only for a plugged-in plug that either may respawn anywhere or
    /// has become fixed. For example, a plugged standard plug with _alwaysRespawnAtStart saves its
    /// start position, while the same plug after conversion saves where it sits. Loose plugs always
    /// save the start position.
    /// </summary>
    public SaveDataHolder Save()
    {
        SaveDataHolder sdh = new SaveDataHolder();
        Vector3 pos = _startPosition;

        if(_pluggedIn)
        {
            if(!_alwaysRespawnAtStart || _type == SnarePlugType.Fixed)
            {
                pos = rigidbody.position;
            }
        }

        sdh.Add("SnarePlugPosition", pos);
        sdh.Add("type", (int)_type);

        return sdh;
    }

    /// <summary>
    /// Without a saved position, the type and renderers stay as they are. The 0.01 s fades show the
    /// matching renderer almost at once, and Broken only restores the pass-through check. In every
    /// case the plug is then treated as removed; non-fixed plugs are made dynamic and dropped
    /// without velocity, and the collider that the pre-respawn hook disabled is turned back on.
    /// </summary>
    public void Load(SaveDataHolder savedData, bool fromCheckpoint)
    {
        if(savedData.ContainsKey("SnarePlugPosition"))
        {
            transform.position = savedData.GetVector3("SnarePlugPosition");
            _type = (SnarePlugType)savedData.GetInt("type");

            switch(_type)
            {
                case SnarePlugType.Standard:
                    _checkDontGoThroughThings = true;
                    if(_standardSnarePlugRenderer != null)
                    {
                        GameObjectFadeManager.Instance.AddFade(_standardSnarePlugRenderer, 0.01f, GameObjectFadeManager.Fade.In, true, GameObjectActivatorFadeSingle.ActivationType.Parent);
                    }
                    if(_fixedSnarePlugRenderer != null)
                    {
                        GameObjectFadeManager.Instance.AddFade(_fixedSnarePlugRenderer, 0.01f, GameObjectFadeManager.Fade.Out, true, GameObjectActivatorFadeSingle.ActivationType.Parent);
                    }
                    break;
                case SnarePlugType.Fixed:
                    _checkDontGoThroughThings = false;
                    if(_standardSnarePlugRenderer != null)
                    {
                        GameObjectFadeManager.Instance.AddFade(_standardSnarePlugRenderer, 0.01f, GameObjectFadeManager.Fade.Out, true, GameObjectActivatorFadeSingle.ActivationType.Parent);
                    }
                    if(_fixedSnarePlugRenderer != null)
                    {
                        GameObjectFadeManager.Instance.AddFade(_fixedSnarePlugRenderer, 0.01f, GameObjectFadeManager.Fade.In, true, GameObjectActivatorFadeSingle.ActivationType.Parent);
                    }
                    break;
                case SnarePlugType.Broken:
                    _checkDontGoThroughThings = true;
                    break;
            }
        }

        PlugRemoved();

        if(_type != SnarePlugType.Fixed)
        {
            rigidbody.isKinematic = false;
            Drop(false);
        }
        collider.enabled = true;
    }

    #region DieHelper Callbacks

    /// <summary>
    /// Freezes the plug and removes its collider before the player respawns. Load later re-enables
    /// the collider and, for non-fixed plugs, the dynamic body.
    /// </summary>
    private void DieHelperOnPreRespawn()
    {
        collider.enabled = false;
        _kinematicStateOnRespawn = rigidbody.isKinematic;
        rigidbody.isKinematic = true;
    }

    #endregion

    #region React On Player Distance Callbacks

    /// <summary>
    /// Gravity follows player distance: on when the player is near, unless the plug is fixed, and
    /// always off when the player is far.
    /// </summary>
    private void ReactOnPlayerDistanceTriggerEnter(Collider col)
    {
        if(_type != SnarePlugType.Fixed)
        {
            rigidbody.useGravity = true;
        }
    }

    /// <summary>
    /// Leaving the range also zeroes velocity for a loose, non-fixed, dynamic plug, so it stops
    /// where it is.
    /// </summary>
    private void ReactOnPlayerDistanceTriggerExit(Collider col)
    {
        if(!_pluggedIn && _type != SnarePlugType.Fixed && !rigidbody.isKinematic)
        {
            rigidbody.velocity = Vector3.zero;
        }
        rigidbody.useGravity = false;
    }

    #endregion
}
