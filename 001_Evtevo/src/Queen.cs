using UnityEngine;

/// <summary>
/// Singleton holding boss health. Start records the serialized health as the maximum, and Update
/// shows the health ratio on a slider every frame. The static Active flag follows whether the
/// component is enabled.
/// </summary>
public class Queen : Singleton<Queen>
{
	[SerializeField]
	private int _health;

	[SerializeField]
	private UISlider _slider;

	[SerializeField]
	private GameObject _onHurt;

	[SerializeField]
	private GameObject _onDeath;

	private float _maxHealth;

	public static bool Active { get; private set; }

	public int Health
	{
		get { return _health; }
	}

	public float MaxHealth
	{
		get { return _maxHealth; }
	}	

	private void Start()
	{
		_maxHealth = Health;
	}

	public void OnEnable()
	{
		Active = true;
	}

	public void OnDisable()
	{
		Active = false;
	}

	private void Update()
	{
		_slider.sliderValue = Health / MaxHealth;
	}

	public void Hurt(int damage)
	{
		_health = Health - damage;
		// Death needs health below zero, so exactly zero fires _onHurt. Example: 10 health and 10
		// damage leave 0 and fire _onHurt.
		if (Health < 0)
		{
			TriggerUtility.Trigger(_onDeath, this);	
		}
		else
		{
			TriggerUtility.Trigger(_onHurt, this);	
		}
		
	}
}
