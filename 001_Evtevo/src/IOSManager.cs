/*
 * Tracks game statistics and achievements for Game Center, and mirrors stat counts, player
 * settings and the save game through iCloud key-value storage. A stat increment updates an
 * iOSStatInfo count and stores it in PlayerPrefs. When cloud is active it also writes the count to
 * iCloud, then submits progress as a percentage of the stat's total. When cloud setup fails,
 * counts come back from PlayerPrefs. When it succeeds, seven keys are requested; in the replies,
 * stat values are added in and newer remote settings or saves replace the local files. Game Center
 * calls wait for a flag that successful authentication sets.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class IOSManager : Singleton<IOSManager>
{
	/// <summary>
	/// Reset to false when this object is destroyed; only this class can set it.
	/// </summary>
	public static bool HaveInstance { get; private set; }

	/// <summary>
	/// These keys must equal the Stats enum names, since cloud requests and writes use
	/// Stats.ToString() and replies are matched against these constants.
	/// </summary>
	private const string _statStringBeatCount = "BeatCount";
    private const string _statStringContainerCount = "ContainerCount";
    private const string _statStringRhythmCount = "RhythmCount";
    private const string _statStringSnarestreamCount = "SnarestreamCount";
    private const string _statStringSoldierCount = "SoldierCount";

	/// <summary>
	/// Running count and target per stat; the stat methods index it directly, so a stat with no
	/// entry throws KeyNotFoundException.
	/// </summary>
	private Dictionary<Stats, iOSStatInfo> _statInfos = new Dictionary<Stats, iOSStatInfo>();
    /// <summary>
    /// Game Center achievement name whose progress each stat drives.
    /// </summary>
    private Dictionary<Stats, string> _statAchievementNames = new Dictionary<Stats, string>();
    private Dictionary<Achievement, string> _achievementNames = new Dictionary<Achievement, string>();

	/// <summary>
	/// True only after cloud initialisation succeeds; gates the cloud writes in IncrementStat and
	/// both save methods.
	/// </summary>
	private bool _cloud;
	/// <summary>
	/// Set by a successful authentication result; IncrementStat and UnlockAchievement return early
	/// until then.
	/// </summary>
	private bool _gamecenterReady;
	private iCloudManager _iCloudManager;

	//const string
	private const string _iCloudKeyPlayerprefs = "playerprefs";
	private const string _iCloudKeySavegame = "savegame";
    
	/// <summary>
	/// Both flags must be set before the sync event fires; nothing here clears them again.
	/// </summary>
	private bool _savegameReceived;
	private bool _settingsReceived;

	//event
	public event Action SyncFromCkoudReceived;

    /// <summary>
    /// Runs the singleton setup, then destroys this object's game object at once.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
		Destroy(gameObject);
    }

	private void OnPlayerAuthenticationFailed(){
		Debug.LogWarning("Gamecenter authentication failed!");
	}

	public void IncrementStat(Stats stat, float amount)
	{
		if(!_gamecenterReady)
			return;

		// Counting stops once the achievement reports 100 percent or more, so the count freezes at
		// completion.
		var achievementProgress = GameCenterManager.getAchievementProgress(_statAchievementNames[stat]);
		if(achievementProgress < 100)
		{
			var statInfo = _statInfos[stat];
			statInfo.CurrentCount += amount;

			// The count is stored truncated to an int, e.g. 12.7 becomes 12, under a key such as
			// statBeatCount.
			PlayerPrefs.SetInt("stat" + stat, (int)statInfo.CurrentCount);
			
			if(_cloud)
			{
				var statID = stat.ToString();
				var currentCount = statInfo.CurrentCount;

				_iCloudManager.setFloat(statID, currentCount);
			}
			// Progress as a percentage of the target, e.g. 25 of 200 gives 12.5; counts past the
			// target are not clamped here.
			var percent = statInfo.CurrentCount / statInfo.TotalCount * 100;
			var achievementName = _statAchievementNames[stat];
			GameCenterManager.submitAchievement(percent, achievementName);
		}
	}

	public void UnlockAchievement(Achievement achievement)
	{
		if(!_gamecenterReady)
			return;

		var achievementName = _achievementNames[achievement];
		// Submits 100 percent, the value that IncrementStat's progress check treats as complete.
		GameCenterManager.submitAchievement(100f, achievementName, true);
	}

	public void ResetStatsAndAchievements()
	{
		// Clears achievements on Game Center, then zeroes the five stats in memory, iCloud and
		// PlayerPrefs.
		GameCenterManager.resetAchievements();
		ResetStat(Stats.BeatCount);
        ResetStat(Stats.ContainerCount);
        ResetStat(Stats.RhythmCount);
        ResetStat(Stats.SnarestreamCount);
        ResetStat(Stats.SoldierCount);
	}

	/// <summary>
	/// Stores the serialized settings under the playerprefs key, which OnCloundDataReceived later
	/// compares by timestamp.
	/// </summary>
	public void SaveTHPlayerPrefsToCloud(string data)
	{
		if(!_cloud)
			return;
		Debug.Log(data);
		_iCloudManager.setString(_iCloudKeyPlayerprefs, data);
	}

	public void SaveSaveGameToCloud(byte[] data)
	{
		if(!_cloud)
			return;
		// Encodes the bytes as comma-separated decimals, e.g. {1, 200, 3} becomes 1,200,3; an
		// empty array yields an empty string.
		var results = new StringBuilder();
		for (int loop = 0; loop < data.Length; loop++)
		{
			if (loop != 0)
			{
				results.Append(",");
			}

			results.Append(data[loop]);
		}

		_iCloudManager.setString(_iCloudKeySavegame, results.ToString());
	}

	#region PRIVATE METHODS
	protected override void OnDestroy()
	{
		HaveInstance = false;
		base.OnDestroy();
	}

	private void DebugLog(string text)
	{
		Debug.Log(text);
	}

	/// <summary>
	/// The event data must be an ISN_Result; a failed result only logs a warning and leaves Game
	/// Center disabled.
	/// </summary>
	private void OnPlayerAuthenticated(CEvent result)
	{
		if(((ISN_Result)result.data).IsFailed)
		{
			OnPlayerAuthenticationFailed();
			return;
		}
		
		DebugLog("Player Authenticated");
		_gamecenterReady = true;
	}
	
	private void ResetStat(Stats stat)
	{
		_statInfos[stat].CurrentCount = 0;
		_iCloudManager.setFloat(stat.ToString(), 0);
		PlayerPrefs.SetInt("stat" + stat, 0);
	}

	private void OnAchievementsLoaded()
	{
		DebugLog("achievements loaded");
	}

	/// <summary>
	/// Without cloud, counts are restored from PlayerPrefs and added onto whatever the in-memory
	/// counts already hold.
	/// </summary>
	private void OnCloundInitFailed()
	{
		DebugLog("Cloud Init Failed!");
		_cloud = false;
		_statInfos[Stats.BeatCount].CurrentCount += PlayerPrefs.GetInt("stat" + Stats.BeatCount, 0);
        _statInfos[Stats.ContainerCount].CurrentCount += PlayerPrefs.GetInt("stat" + Stats.ContainerCount, 0);
        _statInfos[Stats.RhythmCount].CurrentCount += PlayerPrefs.GetInt("stat" + Stats.RhythmCount, 0);
        _statInfos[Stats.SnarestreamCount].CurrentCount += PlayerPrefs.GetInt("stat" + Stats.SnarestreamCount, 0);
        _statInfos[Stats.SoldierCount].CurrentCount += PlayerPrefs.GetInt("stat" + Stats.SoldierCount, 0);
    }

	private void OnCloundDataReceived(CEvent e)
	{
		// Empty replies are ignored; stat replies add their float value, and the two file keys
		// replace local data only when the remote timestamp is newer.
		var data = e.data as iCloudData;
		if(!data.IsEmpty)
		{
			switch(data.key)
			{
				case _statStringBeatCount:
					_statInfos[Stats.BeatCount].CurrentCount += data.floatValue;
					break;
				case _statStringContainerCount:
					_statInfos[Stats.ContainerCount].CurrentCount += data.floatValue;
					break;
				case _statStringRhythmCount:
					_statInfos[Stats.RhythmCount].CurrentCount += data.floatValue;
					break;
				case _statStringSnarestreamCount:
					_statInfos[Stats.SnarestreamCount].CurrentCount += data.floatValue;
					break;
				case _statStringSoldierCount:
					_statInfos[Stats.SoldierCount].CurrentCount += data.floatValue;
					break;
                case _iCloudKeyPlayerprefs:
                    //compare timestamps
                    var remotedata = data.stringValue.Trim();
                    // Newer remote settings overwrite the local file and are reloaded; the flag is
                    // set either way so the sync can complete.
                    var localTime = THPlayerPrefs.GetLocalSaveTime();
                    var remoteTime = THPlayerPrefs.GetSaveTimeFromRemoteSave(remotedata);
                    //if the remote save is newer(bigger timestamp), use it
                    if (remoteTime > localTime)
                    {
                        File.WriteAllText(THPlayerPrefs.FileName, remotedata);
                        THPlayerPrefs.ReloadFromFile();
                    }
                        
                    _settingsReceived = true;
                    CheckCloudSyncFinished();
                    break;
                case _iCloudKeySavegame:
                    //compare timestamps
                    var localSaveTime = SaveManager.GetLocalSaveTime();
                    // The save game uses the byte form of the reply; an older or equal remote save
                    // leaves the local file untouched.
                    var remoteSaveTime = SaveManager.GetSaveTime(data.bytesValue);
                    //if the remote save is newer(bigger timestamp), use it
                    if (remoteSaveTime > localSaveTime)
                    {
                        File.WriteAllBytes(SaveManager.SaveFileName, data.bytesValue);
                    }

                    _savegameReceived = true;
                    CheckCloudSyncFinished();
					break;
			}
		}
	}

    /// <summary>
    /// Raised once both keys have arrived; because the flags stay set, each later reply for either
    /// key raises it again.
    /// </summary>
    private void CheckCloudSyncFinished()
    {
        //call sync event only when settings and savegame received
        //and the event is not null
        if (_settingsReceived && _savegameReceived && SyncFromCkoudReceived != null)
        {
            SyncFromCkoudReceived();
        }
    }

	/// <summary>
	/// Marks cloud usable, then requests the five stats and the two file keys, whose replies
	/// OnCloundDataReceived handles.
	/// </summary>
	private void OnCloundInitFinished()
	{
		DebugLog("Cloud Init Success!");
        _cloud = true;
        _iCloudManager.requestDataForKey(Stats.BeatCount.ToString());
        _iCloudManager.requestDataForKey(Stats.ContainerCount.ToString());
        _iCloudManager.requestDataForKey(Stats.RhythmCount.ToString());
        _iCloudManager.requestDataForKey(Stats.SnarestreamCount.ToString());
        _iCloudManager.requestDataForKey(Stats.SoldierCount.ToString());
        _iCloudManager.requestDataForKey(_iCloudKeyPlayerprefs);
        _iCloudManager.requestDataForKey(_iCloudKeySavegame);
    }
	#endregion
}

/// <summary>
/// Running count toward a fixed target; CurrentCount starts at 0 and TotalCount is the divisor for
/// the progress percentage.
/// </summary>
internal class iOSStatInfo
{
	public float CurrentCount;
	public string ID;
	public float TotalCount;

	public iOSStatInfo(string id, float totalCount)
	{
		ID = id;
		TotalCount = totalCount;
	}
}

/// <summary>
/// Ios dialog result.
/// </summary>
public enum IOSDialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED
}
