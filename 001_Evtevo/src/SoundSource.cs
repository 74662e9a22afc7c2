/*
 * A pickup that is carried from a SoundStation to one of its matching SoundTerminals under a
 * timer. The first pickup starts a named coroutine. Unless the magnet phase near a terminal stops
 * it, or ForceExplosion runs it early, the coroutine ends the carry and reports the explosion to
 * the station. Static events report the first pickup and the insertion. Disabling the source asks
 * its station to spawn again, unless the disable comes from a save load destroying it.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class SoundSource : Pickup
{
    [SerializeField]
    private GameObject _onNearTerminal;

    [SerializeField]
    private GameObject _onExplosionTimerElapsed;

    protected int _triggerEntered = 0;

    private SoundStation _cameFromStation;
    private SoundTerminal[] _fitsInStations;
    private float _soundSourceExplosionTime = 0;
    private bool _explosionTimerStarted;
    private bool _destroyByLoad;
    private bool _pickupFirstTime;
    private bool _magnet;

    public static event System.Action WasPickedUp;
    public static event System.Action WasInserted;

    public SoundStation SoundStation
    {
        get
        {
            return _cameFromStation;
        }
    }

    private void OnDisable()
    {
        SaveManager.OnLoad -= OnLoad;
        if(_cameFromStation != null && !_destroyByLoad)
        {
            _cameFromStation.Spawn();
        }
    }

    protected override void Start()
    {
        base.Start();
        SaveManager.OnLoad += OnLoad;
        _triggerEntered = 0;

    }

    /// <summary>
    /// While magnetised or inserted, the base physics step is skipped.
    /// </summary>
    protected override void FixedUpdate()
    {
        if(_inserted || _magnet)
        {
            return;
        }

        base.FixedUpdate();
    }

    /// <summary>
    /// Must run before any socket registers, because RegisterSocket checks the terminal list set
    /// here.
    /// </summary>
    public void Initialise(SoundStation from, SoundTerminal[] to, float soundSourceExplosionTime)
    {
        _soundSourceExplosionTime = soundSourceExplosionTime;
        _cameFromStation = from;
        _fitsInStations = to;

        var audioTriggers = GetComponentsInChildren<AudioTrigger3D>();
        foreach(var atrigger in audioTriggers)
        {
            atrigger.Tracks = from.AudioTrack.THToSingleArray();
        }
    }

    /// <summary>
    /// Only terminals listed in Initialise accept this source. UnregisterSocket is empty, so this
    /// class never undoes a registration.
    /// </summary>
    public override void RegisterSocket(ISocket socket)
    {
        if(!_fitsInStations.Contains(socket))
        {
            return;
        }

        base.RegisterSocket(socket);
    }

    public void ForceExplosion()
    {
        StopCoroutine("Explosion");
        DoExplosion();
    }

    public override void UnregisterSocket(ISocket socket)
    {
    }

    /// <summary>
    /// The timer starts on the first pickup only; later pickups neither restart it nor raise
    /// WasPickedUp again. Starting it by name lets StopCoroutine("Explosion") cancel it.
    /// </summary>
    protected override void PickUp()
    {
        if(!_explosionTimerStarted)
        {
            StartCoroutine("Explosion");
        }
        _explosionTimerStarted = true;

        base.PickUp();

        _cameFromStation.SoundSourcePickedUp();

        if(!_pickupFirstTime)
        {
            OnWasPickedUp();
        }
        _pickupFirstTime = true;
    }

    protected override void PlugInserted()
    {
        base.PlugInserted();

        OnWasInserted();
    }

    /// <summary>
    /// Reaching a terminal's magnet cancels the timer and sets the published timer value to zero.
    /// </summary>
    protected override void MagnetStart()
    {
        rigidbody.useGravity = false;
        _magnet = true;
        StopCoroutine("Explosion");

        PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.SoundSourceTimer, 0.0f, this);
        _onNearTerminal.Trigger(this);
    }


    private static void OnWasInserted()
    {
        // Copying the event to a local before the null check means the event cannot be cleared
        // between the check and the call.
        System.Action handler = WasInserted;
        if(handler != null)
        {
            handler();
        }
    }

    private static void OnWasPickedUp()
    {
        System.Action handler = WasPickedUp;
        if(handler != null)
        {
            handler();
        }
    }

    private IEnumerator Explosion()
    {
        Debug.Log("start Explosion Timer: " + _soundSourceExplosionTime + "s");
        PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.SoundSourceTimer, _soundSourceExplosionTime, this);
        yield return new WaitForSeconds(_soundSourceExplosionTime);
        DoExplosion();
    }

    /// <summary>
    /// WasInserted is raised before the death check, so it fires even when the player is dead and
    /// nothing else happens.
    /// </summary>
    private void DoExplosion()
    {
        OnWasInserted();
        if(PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this))
        {
            return;
        }
        PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.SoundSourceTimer, 0.0f, this);
        PlayerInteractions.Instance.StopCarryingPickup();
        SoundStation.SoundSourceExploded();

        _onExplosionTimerElapsed.Trigger(this);

    }

    /// <summary>
    /// _destroyByLoad is set first so that the OnDisable caused by destruction does not make the
    /// station spawn again.
    /// </summary>
    private void OnLoad()
    {
        _destroyByLoad = true;
        Destroy(gameObject);
    }
}
