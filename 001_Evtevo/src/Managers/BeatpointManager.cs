/*
 * Counts a level's collected beatpoints and tracks which spawner IDs are still uncollected.
 * SetCollected marks a spawner collected and queues a count. Update pays that count out one at a
 * time, and each payout raises BeatpointChanged and fires _onBeatpointCollected. Save and Load
 * carry the total, including pending ones, and the ID map through SaveManager. Load raises the
 * event with reset true and fires no triggers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Managers
{
	public class BeatpointManager : Singleton<BeatpointManager>, ISaveLoad
	{
		public event Action<int, bool> BeatpointChanged;

		public int BeatPointCount
		{
			get { return _staticBeatpointCount; }
		}

		public int CollectedBeatpoints
		{
			get { return _collectedBeatpoints; }
			set { _collectedBeatpoints = value; }
		}

		public int Star1Percentage
		{
			get { return _star1Percentage; }
		}

		public int Star2Percentage
		{
			get { return _star2Percentage; }
		}

		public int Star3Percentage
		{
			get { return _star3Percentage; }
		}

		[InspectorReadOnly] [SerializeField] private int[] _beatPointSpwanerIds;
		[SerializeField] private float _beatPointCollectTime = 0.3f;
		[SerializeField] [InspectorReadOnly] private int _collectedBeatpoints;
		[SerializeField] private int _star1Percentage = 50;
		[SerializeField] private int _star2Percentage = 80;
		[SerializeField] private int _star3Percentage = 100;
		[InspectorReadOnly] [SerializeField] private int _saveLoadId;

		[InspectorReadOnly] [SerializeField] private int _staticBeatpointCount;
		[SerializeField] private GameObject _onBeatpointCollected;
		[InspectorComment("A higher number means this will be loaded later.", 0.8f, 0.8f, 0.8f)]
		[SerializeField] private int _loadPriority;

		/// <summary>
		/// Maps each spawner ID to 1 while not collected and 0 once collected. Awake seeds each
		/// entry of _beatPointSpwanerIds as 1, and a repeated ID makes Dictionary.Add throw.
		/// </summary>
		private readonly Dictionary<int, int> _activeIds = new Dictionary<int, int>();
		/// <summary>
		/// Beatpoints collected but not yet paid out by Update.
		/// </summary>
		private int _beatpointsCollected;
		/// <summary>
		/// Seconds left before the next payout.
		/// </summary>
		private float _lastBeatpointCollectedTime;

		protected override void Awake()
		{
			base.Awake();
			for (int i = 0; i < _beatPointSpwanerIds.Length; i++)
			{
				int id = _beatPointSpwanerIds[i];
				_activeIds.Add(id, 1);
			}

			CollectedBeatpoints = 0;
		}

		private void Start()
		{
			SaveManager.Register(this);

			// Set to THPlayerPrefs so it can be used for the percents at the LevelMenuScreen
			THPlayerPrefs.SetInt("level_" + (int)Singleton<LevelProgressManager>.Instance.ActiveLevel + "_beatpointcount",
								 _staticBeatpointCount);
		}

		private void Update()
		{
			if (_lastBeatpointCollectedTime > 0)
			{
				_lastBeatpointCollectedTime -= Time.deltaTime;
			}

			// Example: SetCollected(id, 3) with _beatPointCollectTime 0.3 pays one at once if the
			// timer has run out, then one every 0.3 s, giving three events over about 0.6 s.
			if (_beatpointsCollected > 0 && _lastBeatpointCollectedTime <= 0)
			{
				_beatpointsCollected--;

				OnBeatpontChanged(++CollectedBeatpoints, false);
				_lastBeatpointCollectedTime = _beatPointCollectTime;
			}
		}

		public void SetAvailableDropIds(List<int> ids)
		{
			// Replaces the array only; _activeIds is filled from it in Awake.
			_beatPointSpwanerIds = ids.ToArray();
		}

		public void SetCollected(int id, int count)
		{
			// Check if the ID is in here and collect if the SpawnPoint says the Beatpoint is not collected
			if (_activeIds.ContainsKey(id) && _activeIds[id] == 1)
			{
				_activeIds[id] = 0;
			}

			// The count is added even when the ID is unknown or already collected.
			_beatpointsCollected += count;
		}

		public void SetStaticBEatpointCount(int staticBeatpointCount)
		{
			_staticBeatpointCount = staticBeatpointCount;
		}

		public void DebugPrintMissingBeatpointIds()
		{
			var ids = new List<string>();
			foreach (int key in _activeIds.Keys)
			{
				if (_activeIds[key] == 1)
				{
					ids.Add(key.ToString());
				}
			}

			Debug.LogError("Beatpoints: Not collected Beatpoint IDs: " + string.Join(", ", ids.ToArray()));
		}

		protected virtual void OnBeatpontChanged(int obj, bool reset)
		{
			Action<int, bool> handler = BeatpointChanged;
			if (handler != null)
			{
				handler(obj, reset);
			}

			if (!reset)
			{
				TriggerUtility.Trigger(_onBeatpointCollected, this);
			}
		}

		#region ISaveLoad Members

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

		public SaveDataHolder Save()
		{
			var dataHolder = new SaveDataHolder();
			// Pending ones are added so that a save taken mid-payout loses none.
			dataHolder.Add("collected", CollectedBeatpoints + _beatpointsCollected);
			dataHolder.Add("keycount", _activeIds.Count);

			int keyCount = 0;
			foreach (int key in _activeIds.Keys)
			{
				// Keys are stored by position and values by ID: IDs 7 and 12 give key_0=7,
				// key_1=12, value_7 and value_12.
				dataHolder.Add("key_" + keyCount++, key);
				dataHolder.Add("value_" + key, _activeIds[key]);
			}

			return dataHolder;
		}

		public void Load(SaveDataHolder savedData, bool fromCheckpoint)
		{
			CollectedBeatpoints = savedData.GetInt("collected");
			// The event fires before the ID map is restored.
			OnBeatpontChanged(CollectedBeatpoints, true);

			int keyCount = savedData.GetInt("keycount");

			_activeIds.Clear();

			for (int i = 0; i < keyCount; i++)
			{
				int key = savedData.GetInt("key_" + i);
				_activeIds.Add(key, savedData.GetInt("value_" + key));
			}
		}

		#endregion
	}
}
