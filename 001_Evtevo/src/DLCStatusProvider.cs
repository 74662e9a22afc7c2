/*
 * Holds a static table of songs for levels 1 to 6 and tracks in player prefs how many of each
 * level's songs the player has seen. NewDlcAvailable compares that stored count with the table,
 * SetDlcSeen stores the current count, and SetDlcUnlocked marks a song by app id and raises
 * DlcUnlocked. The static constructor fills the table before first use, with one unlocked song
 * with app id 0 per level.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DLCStatusProvider
{
    public static event Action<uint> DlcUnlocked;
    private static void OnDlcUnlocked(uint obj)
    {
        // Copies the delegate to a local so that a subscriber removed between the check and the
        // call cannot cause a null invocation.
        var handler = DlcUnlocked;
        if (handler != null) handler(obj);
    }

    private static Dictionary<int, List<SongInfo>> _songs;
    static DLCStatusProvider()
    {
        _songs = new Dictionary<int, List<SongInfo>>();
        _songs.Add(1, new List<SongInfo>());
        _songs.Add(2, new List<SongInfo>());
        _songs.Add(3, new List<SongInfo>());
        _songs.Add(4, new List<SongInfo>());
        _songs.Add(5, new List<SongInfo>());
        _songs.Add(6, new List<SongInfo>());
        
        _songs[1].Add(new SongInfo("Parov Stelar", "Beatbuddy Swing", 0, true, "Level_1_Mine_loader"));
        _songs[2].Add(new SongInfo("Sabrepulse", "Love Swing", 0, true, "Level_2_Jungle_loader"));
        _songs[3].Add(new SongInfo("Europa Deep", "Lost In Yesterday", 0, true, "Level_3_Ruins_loader"));
        _songs[4].Add(new SongInfo("Curtis Newton", "I'm Your Star", 0, true, "Level_4_Camp_loader"));
        _songs[5].Add(new SongInfo("Austin Wintory", "Stingin' Swing", 0, true, "Level_5_Hive_loader"));
        _songs[6].Add(new SongInfo("La Rochelle Band", "You Are The One", 0, true, "Level_6_Temple_loader"));
    }
    
    public static bool NewDlcAvailable(int level)
    {
        // A level outside 1 to 6 throws from the dictionary indexer.
        int dlcAvailable = _songs[level].Count;
        // The default is 1, so with one song per level a player who never called SetDlcSeen sees
        // nothing new; any difference, higher or lower, counts as new.
        int dlcSeen = THPlayerPrefs.GetInt("DLC_count_seen_" + level, 1);
        
        if(dlcSeen == dlcAvailable)
            return false;
        
        return true;
    }
    
    public static void SetDlcSeen(int level)
    {
        int dlcAvailable = _songs[level].Count;
        THPlayerPrefs.SetInt("DLC_count_seen_" + level, dlcAvailable);
    }
    
    public static bool NewDlcAvailable()
    {
        // Checks levels 1 to 6 and stops at the first one with unseen songs.
        for (int i = 1; i < 7; i++)
        {
            if (NewDlcAvailable(i))
            {
                return true;
            }
        }
        
        return false;
    }
    
    public static List<SongInfo> GetDLCStatus(int level)
    {
        return _songs[level];
    }
    
    public static void SetDlcUnlocked(uint appId = 0)
    {
        SongInfo info = null;
        // Stops at the first level holding a matching song; with the default app id 0 every song
        // in the table matches. No match changes nothing and raises no event.
        foreach (int i in _songs.Keys)
        {
            info = _songs[i].FirstOrDefault(s => s.AppId == appId);
            if(info != null)
                break;
        }
        
        if(info != null)
        {
            info.Unlocked = true;
            OnDlcUnlocked(appId);
        }
    }
    
    public class SongInfo
    {
        public readonly string ArtistName;
        public readonly string SongName;
        public readonly uint AppId;
        public readonly string SceneName;
        /// <summary>
        /// Nullable, so a song can hold an unknown unlock state besides true and false.
        /// </summary>
        public bool? Unlocked;
        
        public SongInfo(string artistName, string songName, uint appId, bool? unlocked, string sceneName)
        {
            ArtistName = artistName;
            SongName = songName;
            AppId = appId;
            Unlocked = unlocked;
            SceneName = sceneName;
        }
    }
}
