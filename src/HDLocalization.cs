using System;
using System.IO;
using System.Text;
using System.Collections;
using UnityEngine;
using System.Linq;

/// <summary>
    /// Localization system. Contains all localized resources organized by language IDs:
    ///   http://www.w3.org/WAI/ER/IG/ert/iso639.htm
    /// 
    /// If no translation is found for a key, the key itself is returned.
    /// </summary>
	/// 
public class HDLocalization : MonoBehaviour {

	/// <summary>
	/// Tracks which msg field the following quoted lines append to, since one value may span
	/// several lines.
	/// </summary>
	private enum MsgField {
		UNKNOWN, // before a msg*
		CONTEXT, // msgctxt
		ID,      // msgid
		STRING   // msgstr
	}

	/// Locale files are stored locally per context. Contexts can be seperate menus, or seperate gameplay.
	public enum Domain {
		MAIN = 0,
		ROOM_ITEMS,
	}

	/// <summary>
	/// Created lazily by Initialize on a persistent GameObject.
	/// </summary>
	private static HDLocalization instance;
	/// <summary>
	/// Gets or sets the localization language.
	/// </summary>
  
    public string SelectedLocale {
        get {
            /// Read the value from PlayerPrefs/
            return PlayerPrefs.GetString ("SelectedLocale", "en");
        }
        set {
            /// Save the value to PlayerPrefs.
            PlayerPrefs.SetString ("SelectedLocale", value);
        }
    }
	private string currentLocale = "en";
	/// <summary>
	/// Maps each Domain to a Hashtable of key to text. Only domains with at least one entry are
	/// stored.
	/// </summary>
	private Hashtable domains;
	
	/// <summary>
	/// Default localization language. You can essentially think of it as the native language.
	/// </summary>
		
	const string DEFAULT_LOCALE = "en";
	public const string CHINESE = "cn";
	public const string ENGLISH = "en";

	const string LOCALE_PATH = "Localization";
	const string LOCALE_FILENAME = "_local_{0}";
 
	/// <summary>
	/// Creates the singleton on first use. It prefers the saved locale, otherwise the lowercased
	/// device region. The chosen locale falls back to English when no files exist for it.
	/// </summary>
	static bool Initialize () {
		if (instance == null) {
			GameObject go = new GameObject("Localization");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<HDLocalization>();

			/// NOTE: This should be the format string of your local language:
			///   http://www.w3.org/WAI/ER/IG/ert/iso639.htm
			string localeToSet = instance.currentLocale;

			// -If the stored SelectedLocale string exists, just use it.  This allows 
			//  the user's chosen locale to be persisted and used in new scenes.
			if (PlayerPrefs.HasKey ("SelectedLocale")) {
				localeToSet = instance.SelectedLocale;
			} else {
				// -If a SelectedLocale hasn't already been chosen, then 
				//  try to find a better-fit language to set as the initial value.
				localeToSet = PreciseLocale.GetRegion().ToLower();
			}

			instance.SetLocale (localeToSet);
		}

		return instance != null;
	}

	/// <summary>
	/// Has no effect until Initialize has run. It saves the locale and then refreshes every
	/// HDTextLocalization, inactive ones included.
	/// </summary>
	public static void UpdtaeLang(string locale)
	{
		if (instance != null)
		{
			instance.SelectedLocale = locale;
			instance.SetLocale (locale);

			HDTextLocalization[] text_locals = Resources.FindObjectsOfTypeAll<HDTextLocalization> ();
			if (text_locals != null && text_locals.Length != 0) {
				foreach (var text_local in text_locals) {
					text_local.UpdateTranslation ();
				}
			}
		}
	}

	/// <summary>
	/// Set the specified language in the strings array.
	/// </summary>
	
	private void SetLocale (string locale) {
	
		// If nothing loads for the locale, English is loaded, so currentLocale can differ from
		// SelectedLocale.
		if (!LoadLocaleStrings(locale)) {
			LoadLocaleStrings(currentLocale = DEFAULT_LOCALE);
		} else {
			currentLocale = locale;
		}
	}

	private bool LoadLocaleStrings(string locale) {
		// This replaces all loaded strings, so a failed load leaves domains empty until the
		// fallback reloads them.
		domains = new Hashtable();
		Hashtable strings = null;
		foreach (Domain domain in Enum.GetValues(typeof(Domain))) {
			if ((strings = LoadDomainStrings(locale, domain)) != null && strings.Count > 0) {
				domains.Add(domain, strings);
			}
		}

		return domains.Count > 0;
	}

	private Hashtable LoadDomainStrings(string locale, Domain domain = Domain.MAIN) {
		Hashtable strings = null;
		string fileToLoad = locale;
		// if-else statement can be added here if you want to assign different file names to selective domains, rather than attaching domain name to the original locale name
		if (domain != Domain.MAIN) {
			string domainName = Enum.GetName(typeof(Domain), domain);
			fileToLoad = fileToLoad + "_" + domainName.ToLower();
		}

		string textAssetPath = Path.Combine(LOCALE_PATH, string.Format(LOCALE_FILENAME, fileToLoad));
		TextAsset textAsset = Resources.Load<TextAsset>(textAssetPath);

		if (textAsset == null) {
			Debug.LogFormat("[HDLocalization] {0} file not found.", textAssetPath);
		} else {
			Debug.LogFormat("[HDLocalization] loading: {0}", textAssetPath);
			strings = ParseStrings(textAsset.text, locale);
		}

		return strings;
	}
	// Format must be as below:
	// # lines that start with # are comments and are ignored

	// msgctxt "STARTSCREEN_HEY"
	// msgid "HEY!"
	// msgstr "HEY!"
	
	// # Empty line are ignored
	
	// msgctxt "GAME_PAUSEDIALOG_CONFIRMQUITLEVEL1MIN"
	// msgid "QUIT"
	// msgstr "QUIT"
	
	// The translated text file is as below
	// msgctxt "GAME_PAUSEDIALOG_CONFIRMQUITLEVEL"
	// msgid "Would you like to quit this level and lose the precious time you've already invested?"
	// msgstr "你想退出當前關卡嗎? 需要消耗30個時間值"
	public static Hashtable ParseStrings(string text, string locale) {

		Hashtable strings = new Hashtable();
		using (StringReader reader = new StringReader(text)) {
			string localeID = null;
			string stringId = null;
            string stringValue = null;
			var msgField = MsgField.UNKNOWN;
			string line;
			while ((line = reader.ReadLine()) != null) {
				// trim whitespace and ignore blank lines
				line = line.Trim();
				if (string.IsNullOrEmpty(line) || line.StartsWith("#")) {
					continue;
				}
				if (line.StartsWith("msgctxt")) {
					// A new msgctxt or msgid flushes the previous entry, so a key/value pair is
					// saved once its next block starts.
					SetString(stringId, stringValue, strings, locale);
					stringValue = String.Empty;
					msgField = MsgField.CONTEXT;
					stringId = String.Empty;
				}
                else if(line.StartsWith("msgid")) {
                    SetString(stringId, stringValue, strings, locale);
					stringValue = String.Empty;
                    msgField = MsgField.ID;
					localeID = String.Empty;
                }
				else if (line.StartsWith("msgstr")) {
					msgField = MsgField.STRING;
					stringValue = String.Empty;
				}
                // Continuation lines with no msg prefix keep appending to the current field.
                if(msgField == MsgField.ID){
                    localeID += ExtractQuotedString(line);
                }else if(msgField == MsgField.STRING){
                	stringValue += ExtractQuotedString(line);
				}else if(msgField == MsgField.CONTEXT){
					stringId += ExtractQuotedString(line);
				}
			}
			// Flushes the last entry in the file.
			SetString(stringId, stringValue, strings, locale);
			reader.Close();
		}
		return strings;
	}

	/// <summary>
	/// Returns the text between the first and last quote, or an empty string when there are fewer
	/// than two quotes or nothing lies between them.
	/// </summary>
	public static string ExtractQuotedString(string line)
	{
		string result = String.Empty;
		if (!string.IsNullOrEmpty(line)){
			int start = line.IndexOf("\"");
			int len   = line.LastIndexOf("\"");
			if (start >= 0 && (start + 1) < len){
				result = line.Substring(start+1, len - start - 1);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Entries with an empty key or value are skipped. Literal "\n" becomes a newline, and the
	/// first occurrence of a key wins.
	/// </summary>
	static bool SetString(string key, string value, Hashtable strings, string locale) {
		bool isSet = false;
		if (strings != null && !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value)) {
			string formattedKey = key.Replace ("\\n", "\n");
			string formattedValue = value.Replace ("\\n", "\n");
			if (isSet = !strings.ContainsKey(formattedKey)) {
				strings.Add(formattedKey, formattedValue);
			} else {
				Debug.LogWarningFormat("[HDLocalization] duplicate ({0}): \"{1}\"", locale, key);
			}
		}
		return isSet;
	}
	
	/// <summary>
	/// Returns the localized value of the specified key.
	/// </summary>
	/// <param name="key">Key.</param>

	public static string GetString (string key, Domain domain = Domain.MAIN) {
		string localizedString = string.Empty;
		
		if (Initialize()) {
			bool success = false;
			if (!string.IsNullOrEmpty(key) && instance.domains != null && instance.domains.ContainsKey(domain)) {
				Hashtable strings = (Hashtable)instance.domains[domain];
				if (success = strings != null && strings.ContainsKey(key)) {
					localizedString = (string)strings[key];
				}
			}
			if (!success) {
				localizedString = key;
				Debug.LogWarningFormat("[HDLocalization] no translation ({0}): \"{1}\"", instance.currentLocale, key);
			}
		}
				
		return localizedString;
	}
	
	/// <summary>
	/// Gets the name of the active language.
	/// </summary>
	/// 
	public static string GetSelectedLocale () {
        // Reads PlayerPrefs through the instance, so instance must already exist. Call Initialize
        // first or this throws.
        return instance.SelectedLocale;
	}

	public static string GetCurrentLocale () {
		if (!Initialize()) {
			return string.Empty;
		}
		return instance.currentLocale;
	}
}
