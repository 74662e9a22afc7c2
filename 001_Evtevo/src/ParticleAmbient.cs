/*
 * Reshapes the live particles of one particle system in time with MIDI notes from a registered
 * audio track. At each note start, a set of flags recolours, resizes, kills or redirects every
 * particle, toward the player, two points orbiting the player, or two target transforms. When the
 * note's duration has passed, colours are restored and chosen particles are pushed back out.
 * Update moves the two orbit points each frame and scatters all particles when P is pressed.
 * Particles are copied into a buffer with GetParticles, changed, then written back with
 * SetParticles.
 */
using UnityEngine;

public class ParticleAmbient : MonoBehaviour, IAudioNoteObserver{
	[SerializeField] 
	private ParticleSystem _system;
	[SerializeField] 
	private int _maxParticles = 150;
    [SerializeField]
    private float _maxSpeed = 50.0f;
    [SerializeField]
    private float _setSize = 20.0f;
    [SerializeField]
    private float _addSize = 2.0f;
    [SerializeField] 
	private AudioTrack _track;
	[SerializeField] 
	private bool _setColor;
	[SerializeField] 
	private Color _newColorFirst;
    [SerializeField]
    private Color _newColorSecond;
    [SerializeField]
    private Color _newColorThird;
    [SerializeField]
    private Color _newColorFourth;
    [SerializeField]
    private bool _setRandomSpeed = false;
    [SerializeField]
    private bool _setRandomSize = false;
    [SerializeField]
    private bool _addRandomSize = false;
    [SerializeField]
    private float _moveToPlayerSpeed = 20.0f;
    [SerializeField]
    private float _moveAwayFromPlayer = 20.0f;
    [SerializeField]
    private bool _setLiftimeToZero = false;
    [SerializeField]
    private bool _moveToPlayer = false;
    [SerializeField]
    private bool _moveToPlayerAndBack = false;
    [SerializeField]
    private bool _toWanderSphere = false;
    [SerializeField]
    private float _radius = 2.0f;
    [SerializeField]
    private float _centrifugalSpeed = 1.0f;
    [SerializeField]
    private float _moveToSphereSpeed = 10.0f;
    [SerializeField]
    private bool _moveToTarget = false;
    [SerializeField]
    private bool _switchTarget = false;
    [SerializeField]
    private Transform _tragetOne = null;
    [SerializeField]
    private Transform _tragetTwo = null;
    [SerializeField]
    private bool _switchColorAfterRandomBeat = false;
    [SerializeField]
    private int _changeOnBeatMax = 4;
    [SerializeField]
    private bool _moveToTargetAndBack = false;

    /// <summary>
    /// Shared buffer sized _maxParticles; only the first _maxParticles particles are read and
    /// written back.
    /// </summary>
    private ParticleSystem.Particle[] _particles;
	/// <summary>
	/// Colour of particle 0 at the latest note start, used by OnNoteEnd to restore all particles
	/// when _setColor is on.
	/// </summary>
	private Color _firstColor;
    private Camera _mainCamera;
    /// <summary>
    /// Orbit angle in degrees for the two wander points.
    /// </summary>
    private float _angle;
    /// <summary>
    /// The two wander points lie _radius from the player on opposite sides; even particles head for
    /// the first, odd ones for the second.
    /// </summary>
    private Vector3 _posSphere1;
    private Vector3 _posSphere2;
    private Color _currentColor;
    /// <summary>
    /// Notes counted since the last colour switch.
    /// </summary>
    private int _currentBeatIndex;
    /// <summary>
    /// Index 0 to 3 into the four configured colours.
    /// </summary>
    private int _currentColorIndex;
    /// <summary>
    /// Note count that triggers the next colour switch, drawn at random.
    /// </summary>
    private int _changeOnBeat;

	void Start () {
        _particles = new ParticleSystem.Particle[_maxParticles];
        _angle = 0.0f;
        _currentColor = _newColorFirst;
        // The integer Random.Range excludes its maximum, hence the +1: with _changeOnBeatMax 4 the
        // draw is 0 to 4.
        _changeOnBeat = Random.Range(0, _changeOnBeatMax + 1);
    }
	
	void Update () {
        // P key: scatters every particle with a random direction and a speed from 0 up to
        // _maxSpeed.
        if (Input.GetKeyDown(KeyCode.P))
        {     
            _particles = new ParticleSystem.Particle[_maxParticles];
            int count = _system.GetParticles(_particles);

            for (int i = 0; i < count; i++)
            {
                _particles[i].velocity = Random.onUnitSphere * Random.value * _maxSpeed;
            }
            _system.SetParticles(_particles, count);
        }

        if (_toWanderSphere)
        {
            Vector3 playerPos = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);

            // The angle advances by speed × frame time. Because _angle keeps the +180 added below,
            // the next frame starts from the opposite side. Example: angle 10 with a step of 1
            // puts point 1 at 11° and point 2 at 191°, then next frame point 1 at 192° and point 2
            // at 12°.
            _angle += _centrifugalSpeed * Time.deltaTime;
            _angle %= 360.0f;
            _posSphere1 = playerPos + Quaternion.Euler(0.0f, _angle, 0.0f) * new Vector3(0.0f, 0.0f, 1.0f) * _radius;

            // Point 2 sits at the opposite side, 180° on from point 1.
            _angle += 180.0f;
            _angle %= 360.0f;
            _posSphere2 = playerPos + Quaternion.Euler(0.0f, _angle, 0.0f) * new Vector3(0.0f, 0.0f, 1.0f) * _radius;
        }
		

	}
	
	public void OnEnable () {
		// Notes reach this object only while it is enabled and a track is set.
		if(_track != null){
			_track.Register(this);
		}
	}
	
	public void OnDisable () {
		if(_track != null){
			_track.Remove(this);
		}
	}

    /// <summary>
    /// Start effects run right away; OnNoteEnd goes to DelayExec with the note's duration to run
    /// the end effects.
    /// </summary>
    public void OnAudioNote(MidiNote note)
    {
        OnNote();
        this.DelayExec(note.Duration, () => OnNoteEnd());
    }

    private void OnNote ()
    {
        // Particles are re-read each note because the system changes them between notes.
        int count = _system.GetParticles(_particles);

        // With no live particles the earlier restore colour is kept.
        if (count > 0)
        {
            _firstColor = _particles[0].color;
        }

        Vector3 playerPos = Vector3.zero;
        // The player position is looked up only for modes that need it; otherwise it stays at
        // zero.
        if (_moveToPlayer || _moveToPlayerAndBack || _toWanderSphere)
        {
            playerPos = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
        }

        // Example with threshold 2: the first note counts 1, the second reaches 2, so the colour
        // moves on and a new threshold is drawn. A threshold of 0 switches on the very next note.
        if (_switchColorAfterRandomBeat)
        {
            _currentBeatIndex++;
            if (_currentBeatIndex >= _changeOnBeat)
            {
                _currentBeatIndex = 0;
                ++_currentColorIndex;
                _changeOnBeat = Random.Range(0, _changeOnBeatMax + 1);
                // Wraps so the colours cycle first, second, third, fourth, first.
                if (_currentColorIndex >= 4)
                {
                    _currentColorIndex = 0;
                }

                if (_currentColorIndex == 0)
                {
                    _currentColor = _newColorFirst;
                }
                else if (_currentColorIndex == 1)
                {
                    _currentColor = _newColorSecond;
                }
                else if (_currentColorIndex == 2)
                {
                    _currentColor = _newColorThird;
                }
                else
                {
                    _currentColor = _newColorFourth;
                }
            }
        }
        
        // The blocks run in order, so later ones overwrite earlier ones: a target or player
        // heading replaces a random speed, _moveToTargetAndBack replaces all other headings, and
        // the switching colour replaces the _setColor pattern.
        for (int i = 0; i < count; i++)
        {
            if (_setColor)
            {
                // Spreads the four colours by index: particles 0, 4, 8 get the first colour, 1, 5,
                // 9 the second, and so on.
                int k = i % 4;
                if (k == 0)
                {
                    _particles[i].color = _newColorFirst;
                }
                else if (k == 1)
                {
                    _particles[i].color = _newColorSecond;
                }
                else if (k == 2)
                {
                    _particles[i].color = _newColorThird;
                }
                else
                {
                    _particles[i].color = _newColorFourth;
                }
            }
            if (_setRandomSpeed)
            {
                _particles[i].velocity = Random.onUnitSphere * Random.value * _maxSpeed;
            }
            if (_setRandomSize)
            {
                // A random size from 0 to _setSize.
                _particles[i].size = Random.value * _setSize;
            }
            if (_addRandomSize)
            {
                // Adds 0 to _addSize on top, so with both flags and the defaults the size ends
                // between 0 and 22.
                _particles[i].size += Random.value * _addSize;
            }
            if (_setLiftimeToZero)
            {
                // A remaining lifetime below zero ends these particles.
                _particles[i].lifetime = -1.0f;
            }
            if (_moveToPlayer || _moveToPlayerAndBack)
            {               
                // A particle exactly at the player gets a zero direction and so stops.
                _particles[i].velocity = (playerPos - _particles[i].position).normalized * _moveToPlayerSpeed;
            }
            if (_toWanderSphere)
            {
                // Even indices stream to point 1 and odd ones to point 2, both at
                // _moveToSphereSpeed.
                if (i % 2 == 0)
                {
                    _particles[i].velocity = (_posSphere1 - _particles[i].position).normalized * _moveToSphereSpeed;
                }
                else
                {
                    _particles[i].velocity = (_posSphere2 - _particles[i].position).normalized * _moveToSphereSpeed;
                }                
            }
            if (_moveToTarget)
            {
                if (i % 2 == 0)
                {
                    // Even and odd particles head for different targets; _switchTarget swaps which
                    // half goes where. Both transforms must be set while this mode is on.
                    if (_switchTarget)
                    {
                        _particles[i].velocity = (_tragetOne.position - _particles[i].position).normalized * _moveToSphereSpeed;
                    }
                    else
                    {
                        _particles[i].velocity = (_tragetTwo.position - _particles[i].position).normalized * _moveToSphereSpeed;
                    }
                }
                else if(_switchTarget)
                {
                    _particles[i].velocity = (_tragetTwo.position - _particles[i].position).normalized * _moveToSphereSpeed;
                }
                else
                {
                    _particles[i].velocity = (_tragetOne.position - _particles[i].position).normalized * _moveToSphereSpeed;
                }              
            }
            // Every particle takes the colour chosen above.
            if (_switchColorAfterRandomBeat)
            {
                _particles[i].color = _currentColor;
            }
            // Needs _tragetOne set; the speed used is _moveToPlayerSpeed, not the sphere speed.
            if (_moveToTargetAndBack)
            {
                _particles[i].velocity = (_tragetOne.position - _particles[i].position).normalized * _moveToPlayerSpeed;
            }
        }
        _system.SetParticles(_particles, count);
    }

    /// <summary>
    /// Undoes the note-start effects: restores the saved colour and sends particles straight away
    /// from the player or from target one at _moveAwayFromPlayer speed. With both away flags on,
    /// the target heading wins.
    /// </summary>
    private void OnNoteEnd()
    {
        // Re-read because the system has moved the particles during the note.
        int count = _system.GetParticles(_particles);

        Vector3 playerPos = Vector3.zero;
        if (_moveToPlayerAndBack)
        {
            playerPos = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);
        }

        for (int i = 0; i < count; i++)
        {
            if (_setColor)
            {
                _particles[i].color = _firstColor;
            }
            if (_moveToPlayerAndBack)
            {
                _particles[i].velocity = (_particles[i].position - playerPos).normalized * _moveAwayFromPlayer;
            }
            if (_moveToTargetAndBack)
            {
                _particles[i].velocity = (_particles[i].position - _tragetOne.position).normalized * _moveAwayFromPlayer;
            }
        }

        _system.SetParticles(_particles, count);
    }

    /// <summary>
    /// In play mode, draws 0.7-radius wire spheres at both wander points. It also adds 180 to
    /// _angle, which shifts the next Update.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (Application.isPlaying)
        {
            Gizmos.DrawWireSphere(_posSphere1, 0.7f);
            _angle += 180.0f;
            _angle %= 360.0f;
            Gizmos.DrawWireSphere(_posSphere2, 0.7f);
        }
    }
}
