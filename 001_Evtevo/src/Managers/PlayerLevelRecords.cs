/*
 * Keeps per-level records in THPlayerPrefs under formatted string keys, where a stored 0 means no
 * record yet. Each setter reads the current value first and writes only on improvement: a lower
 * positive chapter time or a higher beatpoint count. Chapter times add up to a whole-level time
 * only once every chapter has one.
 */
using System;
using Helpers;

namespace Managers
{
	public static class PlayerLevelRecords
	{
		public static void SetBestTime( int level, int chapter, int seconds )
		{
			
			var previous = GetBestTime( level, chapter );
			// A non-positive time is never saved. Any positive time replaces an unset (0) record,
			// and otherwise it must beat the stored one. Example: stored 95, new 90 saves 90,
			// while new 100 is ignored.
			if( seconds > 0 && ( ( seconds < previous ) || previous <= 0 ) )
			{
				THPlayerPrefs.SetInt( String.Format( "PlayerLevelRecords_{0}_{1}_time", level, chapter ), seconds );	
			}
		}

		public static int GetBestTime( int level, int chapter )
		{
			return THPlayerPrefs.GetInt( String.Format( "PlayerLevelRecords_{0}_{1}_time", level, chapter ), 0 );
		}

		public static int GetBestTimeComplete( int level )
		{
			// Chapters are indexed from 0, with five for most levels and six for level 1. Example:
			// level 2 with times 60, 70, 80, 90 and 100 returns 400.
			var chapters = 5;
            if (level == 1) {
                chapters += 1;
            }
			var total = 0;
			for( int i = 0; i < chapters; i++ )
			{
				var time = GetBestTime( level, i );
				if( time == 0 )
				{
					// -1 means at least one chapter has no time yet, so a partial sum is never
					// returned.
					return -1;
				}
				total += time;
			}
			return total;		}

		public static void SetBeatpoints( int level, int beatpoints )
		{
			var previous = GetBeatpoints( level );
			if( beatpoints > previous )
			{
				THPlayerPrefs.SetInt( String.Format( "PlayerLevelRecords_{0}_beatpoints", level ), beatpoints );
			}
		}

		public static int GetBeatpoints( int level )
		{
			return THPlayerPrefs.GetInt( String.Format( "PlayerLevelRecords_{0}_beatpoints", level ), 0 );
		}

		public static int GetTotalLevelBeatpoints( int level)
		{
			// Reads a separate key that nothing in this class writes.
			return THPlayerPrefs.GetInt( "level_" + level + "_beatpointcount", 0);
		}
	}
}
