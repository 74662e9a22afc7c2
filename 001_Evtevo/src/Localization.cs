/*
 * Keeps one lookup table of localized strings for the selected language and hands it out to the UI
 * by key. Setting currentLanguage loads a text asset with that name, taken first from the
 * languages array and then from Resources. Load parses the asset into mDictionary, broadcasts
 * OnLocalize, raises Localized and saves the name under the "Language" pref. On Awake the saved
 * pref is tried first, then the system language. A single instance survives scene loads, and later
 * copies destroy themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Internal/Localization")]
public class Localization : MonoBehaviour
{
	/// <summary>
	/// SetLanguage and GetLanguage translate between these values and the string constants below,
	/// which also act as the names of the language assets.
	/// </summary>
	public enum LocalizationLanguages
	{
		English,
		German,
		French,
        Italian,
		Spanish,
		Portuguese,
		Russian,
		Japanese,
		Polish
	};
		
	//Steam Languages: https://partner.steamgames.com/documentation/languages
	public const string English = "English";
	public const string German = "German";
	public const string French = "French";
    public const string Italian = "Italian";
	public const string Spanish = "Spanish";
	public const string Portuguese = "Portuguese";
	public const string Russian = "Russian";
	public const string Japanese = "Japanese";
	public const string Polish = "Polish";

	/// <summary>
	/// Set by Awake or OnEnable, found lazily by instance, and cleared in OnDestroy only when it
	/// points at the object being destroyed.
	/// </summary>
	static Localization mInstance;

	/// <summary>
	/// The currentLanguage setter overwrites this with each new value, even one that fails to load.
	/// </summary>
	public string startingLanguage = English;
	public TextAsset[] languages;

	/// <summary>
	/// Load replaces this whole table, and a failed language change clears it; while it is empty,
	/// Get returns every key unchanged.
	/// </summary>
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	/// <summary>
	/// Only Load writes this, using the asset's own name, so a request for "german" that matches an
	/// asset named "German" stores "German".
	/// </summary>
	string mLanguage;

	/// <summary>
	/// Raised at the end of Load; any name GetLanguage does not know, such as the intel_ names, is
	/// reported as English.
	/// </summary>
	public event Action<LocalizationLanguages> Localized;
	/// <summary>
	/// Trigger event when localization has been localized
	/// </summary>
	/// <param name="obj"></param>
	protected virtual void OnLocalized(LocalizationLanguages obj)
	{
		// Copying the delegate first means a listener removed between the null check and the call
		// cannot cause a null invocation.
		var handler = Localized;
		if(handler != null)
			handler(obj);
	}
		
	/// <summary>
	/// Whether the Localization class is currently active.
	/// </summary>

	static public bool isActive { get { return mInstance != null; } }

	/// <summary>
	/// Localization system instance.
	/// </summary>
	static public Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				// FindObjectOfType returns null when no Localization is in the scene, so callers
				// must handle a null instance.
				mInstance = (Localization)FindObjectOfType(typeof(Localization));
			}
			return mInstance;
		}
	}
	public void SetLanguage(LocalizationLanguages language)
	{
		switch (language)
		{
			case LocalizationLanguages.English:
				currentLanguage = Localization.English;
				break;
			case LocalizationLanguages.German:
				currentLanguage = Localization.German;
				break;
			case LocalizationLanguages.French:
				currentLanguage = Localization.French;
				break;
            case LocalizationLanguages.Italian:
                currentLanguage = Localization.Italian;
                break;
			case LocalizationLanguages.Spanish:
				currentLanguage = Localization.Spanish;
				break;
			case LocalizationLanguages.Portuguese:
				currentLanguage = Localization.Portuguese;
				break;
			case LocalizationLanguages.Japanese:
				currentLanguage = Localization.Japanese;
				break;
			case LocalizationLanguages.Russian:
				currentLanguage = Localization.Russian;
				break;
			case LocalizationLanguages.Polish:
				currentLanguage = Localization.Polish;
				break;
		}
	}
	/// <summary>
	/// The match is case-sensitive on mLanguage; null or any other name logs an error and falls
	/// back to English.
	/// </summary>
	public LocalizationLanguages GetLanguage()
	{
		switch (currentLanguage)
		{
			case English:
				return LocalizationLanguages.English;
			case German:
				return LocalizationLanguages.German;
			case French:
				return LocalizationLanguages.French;
			case Italian:
				return LocalizationLanguages.Italian;
			case Spanish:
				return LocalizationLanguages.Spanish;
			case Portuguese:
				return LocalizationLanguages.Portuguese;
			case Japanese:
				return LocalizationLanguages.Japanese;
			case Russian:
				return LocalizationLanguages.Russian;
			case Polish:
				return LocalizationLanguages.Polish;
			default:
				Debug.LogError("Get Language Language not found", gameObject);
				return LocalizationLanguages.English;
		}
	}
	/// <summary>
	/// Currently selected language.
	/// </summary>
	public string currentLanguage
	{
		get
		{
			return mLanguage;
		}
		set
		{
			// Assigning the current name again does nothing, so there is no reload and no
			// broadcast.
			if (mLanguage != value)
			{
				startingLanguage = value;
				Debug.Log("current Language Set: "+value);
				if (!string.IsNullOrEmpty(value))
				{
					// If the language list is present, try to find the requested language
					if (languages != null)
					{
						// The first array entry whose name matches, ignoring case, wins; Resources
						// is only tried when none matches.
						for (int i = 0, imax = languages.Length; i < imax; ++i)
						{
							TextAsset asset = languages[i];
							if (asset != null && asset.name.Equals(value, StringComparison.OrdinalIgnoreCase))
							{
								Load(asset);
								return;
							}
						}
					}

					// Try to load the language file
					var ta = Resources.Load(value, typeof(TextAsset)) as TextAsset;
					// The requested name is used directly as the Resources path, so "German" looks
					// for a TextAsset at Resources/German.
					if (ta != null)
					{
						Load(ta);
						return;
					}
				}

				// Language missing -- clear out the values
				mDictionary.Clear();
				// Null, empty or unresolvable names end here; mLanguage keeps its old value, and
				// the saved pref is removed so the next start falls back to the system language.
				THPlayerPrefs.DeleteKey("Language");
			}
		}
	}

	void Awake()
	{
		// The first instance becomes the singleton; a different second one destroys its own
		// GameObject.
		if (mInstance == null)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
			Debug.Log("Localization Awake: THPlayerPrefs: "+THPlayerPrefs.GetString("Language", String.Empty));
			LoadLanguage();
		}
		else if (mInstance != this)
		{
			Destroy(gameObject);
		}
		else
		{
			
			// Reached when mInstance already points here, for example after the instance getter
			// found this object first; it reloads and broadcasts again.
			LoadLanguage();
			UIRoot.Broadcast("OnLocalize", this);
		}
	}

	/// <summary>
	/// The saved pref may be empty, and passing it to the setter then clears the table. Because
	/// mLanguage changes only after a successful load, a fresh start with no usable pref falls
	/// through to the system language. For example, Korean hits the default case and gives English.
	/// </summary>
	private void LoadLanguage()
	{
		//starting Language even if Steam is enabled
		currentLanguage = THPlayerPrefs.GetString("Language", String.Empty);
		if (string.IsNullOrEmpty(mLanguage))
		{
			switch (Application.systemLanguage)
			{
				case SystemLanguage.English:
					currentLanguage = English;
					break;
				case SystemLanguage.French:
					currentLanguage = French;
					break;
				case SystemLanguage.German:
					currentLanguage = German;
					break;
                case SystemLanguage.Italian:
                    currentLanguage = Italian;
                    break;
				case SystemLanguage.Japanese:
					currentLanguage = Japanese;
					break;
				case SystemLanguage.Portuguese:
					currentLanguage = Portuguese;
					break;
				case SystemLanguage.Russian:
					currentLanguage = Russian;
					break;
				case SystemLanguage.Spanish:
					currentLanguage = Spanish;
					break;
				case SystemLanguage.Polish:
					currentLanguage = Polish;
					break;
				default:
					currentLanguage = Localization.English;
					break;
			}
		}
	}

	/// <summary>
	/// This only converts the lowercase name to a constant and does not apply it; an unknown name
	/// logs an error and returns English.
	/// </summary>
	public string ConvertSteamLanguage(string steamLanguage)
	{
		switch (steamLanguage)
		{
			case "english":
				return English;
			case "german":
				return German;
			case "french":
				return French;
            case "italian":
	            return Italian;
			case "spanish":
				return Spanish;
			case "portuguese":
				return Portuguese;
			case "japanese":
				return Japanese;
			case "russian":
				return Russian;
			case "polish":
				return Polish;
			default:
				Debug.LogError("Steam Language could not be convereted");
				return English;
		}
	}

	/// <summary>
	/// Register this instance.
	/// </summary>

	void OnEnable()
	{
		// OnEnable registers this instance only when no other instance is registered.
		if (mInstance == null)
			mInstance = this;
	}
	/// <summary>
	/// Unregister this instance.
	/// </summary>

	void OnDestroy()
	{
		if (mInstance == this)
			mInstance = null;
	}

	/// <summary>
	/// Load the specified asset.
	/// </summary>

	void Load (TextAsset asset)
	{
		// The name is set before the broadcast, so listeners that read currentLanguage during
		// OnLocalize already see the new language.
		mLanguage = asset.name;
		ByteReader reader = new ByteReader(asset); 
		mDictionary = reader.ReadDictionary();
		// Re-localize the widgets
		
		UIRoot.Broadcast("OnLocalize", this);
		OnLocalized(this.GetLanguage());
		// The pref is written only after a successful load, so the saved value always names an
		// asset that was found.
		THPlayerPrefs.SetString("Language", mLanguage);
	}
	/// <summary>
	/// Get a localized value for the specified key.
	/// </summary>
	public string Get (string key)
	{
		// A key such as "Start" is looked up as "Start Mobile", then as "Start", and if neither is
		// present "Start" itself is returned.
		string value;
		// First try to find the source value
		if (mDictionary.TryGetValue(key+" Mobile", out value)) return value;
		if (mDictionary.TryGetValue(key, out value)) return value;
		// Return the key
		return key;
	}
	/// <summary>
	/// Localize the specified key.
	/// </summary>

	static public string Localize (string key)
	{
		// When no instance can be found, the key itself is returned, so the text shows unlocalized
		// keys instead of failing.
		return instance != null ? instance.Get(key) : key;
	}
    /// <summary>
    /// Maps locale codes to asset names and applies them through the setter. Unlisted codes,
    /// "ar-ar" and "he" resolve to English, and "pl" resolves to "intel_Polish" rather than Polish.
    /// The intel_ names load only if an asset or resource with that name exists.
    /// </summary>
    public void ConvertIposLanguage(string language)
    {
        switch (language)
        {
            case "ar-ar":
                currentLanguage = English;
                break;
            case "zh-cn":
                currentLanguage = "intel_Chinese_Simplified";
                break;
            case "zh-tw":
                currentLanguage = "intel_Chinese_Traditional";
                break;
            case "cs":
                currentLanguage = "intel_Czech";
                break;
            case "da":
                currentLanguage = "intel_Danish";
                break;
            case "nl-nl":
                currentLanguage = "intel_Dutch";
                break;
            case "en-gb":
                currentLanguage = "intel_English_UK";
                break;
            case "en-us":
                currentLanguage = English;
                break;
            case "fi":
                currentLanguage = "intel_Finnish";
                break;
            case "fr-fr":
                currentLanguage = French;
                break;
            case "de-de":
                currentLanguage = German;
                break;
            case "el":
                currentLanguage = "intel_Greek";
                break;
            case "he":
                currentLanguage = English;
                break;
            case "hu":
                currentLanguage = "intel_Hungarian";
                break;
            case "id":
                currentLanguage = "intel_Indonesian";
                break;
            case "it-it":
                currentLanguage = Italian;
                break;
            case "ja":
                currentLanguage = Japanese;
                break;
            case "kk":
                currentLanguage = "intel_Kazakh";
                break;
            case "ko":
                currentLanguage = "intel_Korean";
                break;
            case "lt":
                currentLanguage = "intel_Lithuanian";
                break;
            case "no-no":
                currentLanguage = "intel_Norwegian";
                break;
            case "pl":
                currentLanguage = "intel_Polish";
                break;

            case "pt-br":
                currentLanguage = "intel_Portuguese_Brazilian";
                break;
            case "pt-pt":
                currentLanguage = Portuguese;
                break;
            case "ro":
                currentLanguage = "intel_Romanian";
                break;
            case "ru":
                currentLanguage = Russian;
                break;
            case "sr":
                currentLanguage = "intel_Serbian";
                break;
            case "sk":
                currentLanguage = "intel_Slovak";
                break;
            case "sl":
                currentLanguage = "intel_Slovenian";
                break;
            case "es-es":
                currentLanguage = Spanish;
                break;
            case "es":
                currentLanguage = Spanish;
                break;
            case "sv-se":
                currentLanguage = "intel_Swedish";
                break;
            case "th":
                currentLanguage = "intel_Thai";
                break;
            case "tr":
                currentLanguage = "intel_Turkish";
                break;
            case "uk":
                currentLanguage = "intel_Ukrainian";
                break;
            case "vi":
                currentLanguage = "intel_Vietnamese";
                break;
            default:
                currentLanguage = English;
                break;
        }
        // This broadcasts again even if the setter did nothing because the name was unchanged or
        // could not be resolved.
        UIRoot.Broadcast("OnLocalize", Localization.instance);
    }
}
