/*
 * Stores player options in PlayerPrefs: each property reads its key with a default when absent and
 * writes straight back, booleans being kept as 1 or 0. Effect quality is detected and saved on
 * first use, setting anti-aliasing also toggles its post effect, and the save-game flag comes from
 * SaveManager.
 */
using UnityEngine;

public static class GameSettings
{
	public static float MusicVolume{
		get
		{
			return PlayerPrefs.GetFloat("settings_music_volume", 1f);
		}
		set{
			PlayerPrefs.SetFloat("settings_music_volume", value);
		}
	}
	
	public static bool GameStartedOnce{
		get
		{
			return PlayerPrefs.GetInt("settings_gamestartedonce" , 0) == 1;
		}
		set{
			PlayerPrefs.SetInt("settings_gamestartedonce", value ? 1 : 0);
		}
	}

	public static bool NewGameStarted{
		get
		{
			return PlayerPrefs.GetInt("settings_newgame_started", 0) == 1;
		}
		set{
			PlayerPrefs.SetInt("settings_newgame_started", value ? 1 : 0);
		}
	}
	
	/// <summary>
	/// Cached after the first read, so later reads skip PlayerPrefs; the setter updates cache and
	/// stored value together.
	/// </summary>
	private static bool? _lightFXEnabled;
	public static bool LightFXEnabled{
		get
		{
			if (_lightFXEnabled.HasValue == false)
			{
				_lightFXEnabled = PlayerPrefs.GetInt( "settings_lightfx" , 1) == 1;
			}
			return _lightFXEnabled.Value;
		}
		set
		{
			_lightFXEnabled = value;
			PlayerPrefs.SetInt("settings_lightfx", value ? 1 : 0);
		}
	}
	
	public static float MouseSensitivity{
		get
		{
			return PlayerPrefs.GetFloat("settings_mouseSensitivity" , .5f);
		}
		set{
			PlayerPrefs.SetFloat("settings_mouseSensitivity", value);
		}
	}
	
	public static bool SavegamePresent
	{
		get { return SaveManager.HasSaveGame; }
	}

	public static EffectQualityLevel EffectQuality
	{
		get
		{
			var q = (EffectQualityLevel)PlayerPrefs.GetInt("setting_effectquality", -1);
			// A stored None runs detection with 60 and saves the result, so later reads return the
			// saved level.
			if (q == EffectQualityLevel.None)
			{
				q = GraphicsSettings.DetectQualityLevel(60);
				EffectQuality = q;

				return q;
			}

			switch (q)
			{
				case EffectQualityLevel.Low: return EffectQualityLevel.Low;
				case EffectQualityLevel.Medium: return EffectQualityLevel.Medium;
				case EffectQualityLevel.High: return EffectQualityLevel.High;
				// Any stored value other than Low, Medium or High logs an error and falls back to
				// Low.
				default:
					Debug.LogError("Effect Quality Not found in savegame GameSettings");
					return EffectQualityLevel.Low;
			}
		}
		set { PlayerPrefs.SetInt("setting_effectquality", (int)value); }
	}
	
	public static bool AntiAliasing
	{
		get { return PlayerPrefs.GetInt("setting_antiAliasing", 0) > 0; }
		set 
		{
			PlayerPrefs.SetInt("setting_antiAliasing", value ? 1:0);
			// Applies the change at once when the post effect exists; otherwise only the stored
			// value changes.
			if (AntialiasingAsPostEffect.Instance != null)
			{
				AntialiasingAsPostEffect.Instance.enabled = value;
			}
		}
	}

	/// <summary>
	/// Key names matching the literals used by the properties above, so a rename must change both;
	/// the Fullscreen, resolution and Brightness keys are not read in this class.
	/// </summary>
	public static class SettingsStrings
	{
		public const string MusicVolume = "settings_music_volume";
		public const string Fullscreen = "settings_fullscreen";
		public const string ResolutionWidth = "settings_resolution_width";
		public const string ResolutionHeight = "settings_resolution_height";

		public const string GameStartedOnce = "settings_gamestartedonce";
		public const string NewGameStarted = "settings_newgame_started";

		public const string EffectQuality = "setting_effectquality";
		public const string Brightness = "setting_brightness";
		public const string MouseSensitivity = "settings_mouseSensitivity";
		public const string AntiAliasing = "setting_antiAliasing";

		public const string LightFX = "settings_lightfx";
	}
}
