/*
 * Sends gameplay and purchase statistics to a stats server as form posts, with one endpoint handle
 * per kind of event. Every public logging method first checks GDPRUtils.CanCollectPlayerData and
 * returns without sending when it is false. The rest build a WWWForm and pass it to sendLogData,
 * which appends the user ID, platform, stats version and locale tag, then posts it. The user ID
 * and the A/B group are kept in PlayerPrefs, so they persist across sessions.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine.Networking;

public class StatsManager
{
	static public NetworkReachability internetReachability;

	private const string 		SERVER_NAME = @"stats.example:60000";
	
	/// <summary>
	/// These numbers are what logConversion sends and stores. They must rise in funnel order,
	/// because a step is sent only when it is higher than the last stored one.
	/// </summary>
	public enum StatsConversions
	{
		PRESS_START							= 1,
		TUTORIAL_TAP_SOFA_MARKER			= 2,
		TUTORIAL_TAP_PRICETAG				= 3,
		TUTORIAL_SELECT_STUFF_VARIANT		= 4,
		TUTORIAL_ACCEPT_STUFF_VARIANT		= 5,
		TUTORIAL_TAP_PLAY_FIRST				= 6,	
		FINISH_LEVEL_1						= 7,	
		COLLECT_REWARD_1					= 8,	
		TUTORIAL_TAP_SECOND_MARKER			= 9,	
		TAP_PRICETAG_SECOND					= 10,	
		TAP_PLAY_SECOND						= 11,	
	}
	
	/// <summary>
	/// Maps the device's system language to a locale tag, which is sent as the Country field.
	/// </summary>
	private static readonly Dictionary<SystemLanguage,string> CountryCodes = new Dictionary<SystemLanguage,string>
	{
		{ SystemLanguage.Afrikaans, "af-ZA" },
		{ SystemLanguage.Arabic, "ar-SA" },
		{ SystemLanguage.Basque, "eu-ES" },
		{ SystemLanguage.Belarusian, "be-BY" },
		{ SystemLanguage.Bulgarian, "bg-BG" },
		{ SystemLanguage.Catalan, "ca-ES" },
		{ SystemLanguage.Chinese, "zh-CN" },
		{ SystemLanguage.Czech, "cs-CZ" },
		{ SystemLanguage.Danish, "da-DK" },
		{ SystemLanguage.Dutch, "nl-NL" },
		{ SystemLanguage.English, "en-US" },
		{ SystemLanguage.Estonian, "et-EE" },
		{ SystemLanguage.Faroese, "fo-FO" },
		{ SystemLanguage.Finnish, "fi-FI" },
		{ SystemLanguage.French, "fr-FR" },
		{ SystemLanguage.German, "de-DE" },
		{ SystemLanguage.Greek, "el-GR" },
		{ SystemLanguage.Hebrew, "he-IL" },
		{ SystemLanguage.Hungarian, "hu-HU" },
		{ SystemLanguage.Icelandic, "is-IS" },
		{ SystemLanguage.Indonesian, "id-ID" },
		{ SystemLanguage.Italian, "it-IT" },
		{ SystemLanguage.Japanese, "ja-JP" },
		{ SystemLanguage.Korean, "ko-KR" },
		{ SystemLanguage.Latvian, "lv-LV" },
		{ SystemLanguage.Lithuanian, "lt-LT" },
		{ SystemLanguage.Norwegian, "no-NO" },
		{ SystemLanguage.Polish, "pl-PL" },
		{ SystemLanguage.Portuguese, "pt-PT" },
		{ SystemLanguage.Romanian, "ro-RO" },
		{ SystemLanguage.Russian, "ru-RU" },
		{ SystemLanguage.SerboCroatian, "sr-RS" },
		{ SystemLanguage.Slovak, "sk-SK" },
		{ SystemLanguage.Slovenian, "sl-SI" },
		{ SystemLanguage.Spanish, "es-ES" },
		{ SystemLanguage.Swedish, "sv-SE" },
		{ SystemLanguage.Thai, "th-TH" },
		{ SystemLanguage.Turkish, "tr-TR" },
		{ SystemLanguage.Ukrainian, "uk-UA" },
		{ SystemLanguage.Vietnamese, "vi-VN" },
		{ SystemLanguage.Unknown, "zz-US" }
	};
	
	
	private string myUID = "";


	public StatsManager() 
	{
		// Reuses the ID saved in PlayerPrefs. On first run it creates and saves a new GUID, so
		// later sessions report the same ID.
		myUID = PlayerPrefs.GetString( "myUID", "" );
		if( myUID == "" )
		{
			Guid guid = Guid.NewGuid();
			string tmpStr = guid.ToString();
			PlayerPrefs.SetString( "myUID", tmpStr );
			myUID = tmpStr;
		}
	}

	public void logLogin(  )
	{
		if (!GDPRUtils.CanCollectPlayerData()) 
		{
			return;	
		}
		
		// Stored A/B group, or a newly drawn one; an empty stored value is sent as "NON".
		string abt = getABT();
		
		if( string.IsNullOrEmpty( abt ) )
		{
			abt = "NON";
		}

		WWWForm form = new WWWForm();
		form.AddField( "ABT", abt );
	         
		// Shortens the OS text: for "Foo OS 1/2 (x)", removing spaces and slashes gives
		// "FooOS12(x)", and cutting at the parenthesis gives "FooOS12". A parenthesis at position
		// 0 is kept, and anything over 20 characters is clipped to 20.
		string os_name = SystemInfo.operatingSystem.ToString();
		os_name = os_name.Replace(" ", string.Empty);
		os_name = os_name.Replace("/", string.Empty);
		int index = os_name.IndexOf("(");
		if (index>0)
		{
			os_name = os_name.Substring(0, index); 
		}
		
		if (os_name.Length>20)
		{
			os_name = os_name.Substring(0,20);
		}
		
		form.AddField( "OS", os_name );

		sendLogData( form, "hclogin" );
	}

	public void logConversion()
	{
	}


	public void logABParam( int value, int param = 1 )
	{
		if (!GDPRUtils.CanCollectPlayerData()) 
		{
			return;	
		}
		
		var form = new WWWForm();
		// Params 2 to 5 map to their English words; 1 and any other value, such as 0 or 7, are
		// sent as "one".
		String orderParam = "one";
		if (param == 2) {
			orderParam = "two";
		} else if (param == 3) {
			orderParam = "three";
		} else if (param == 4) {
			orderParam = "four";
		} else if (param == 5) {
			orderParam = "five";
		}
		form.AddField( "OrderParam", orderParam ); 
		form.AddField( "ResParam", value.ToString() ); 
		sendLogData( form, "hcabtset" );	
	}

	public void logLevelStart(int level)
	{
		if (!GDPRUtils.CanCollectPlayerData()) 
		{
			return;	
		}
		
		var form = new WWWForm();
		form.AddField( "Level", level.ToString() ); 
		sendLogData( form, "hcattemptsbyuser" );
	}

	public void logWinLevel(int level)
	{
		if (!GDPRUtils.CanCollectPlayerData()) 
		{
			return;	
		}
		
		var form = new WWWForm();
		form.AddField( "Level", level.ToString() ); 
		sendLogData (form, "hcdata");
	}

	public void logLevelScores(int level, int stars, int scores )
	{
		if (!GDPRUtils.CanCollectPlayerData()) 
		{
			return;	
		}
		
		var form = new WWWForm();
		form.AddField( "Level", level.ToString() ); 
		form.AddField( "Stars", stars.ToString() ); 
		form.AddField( "Scores", scores.ToString() ); 
		sendLogData( form, "hcavgstars" );
	}

	public void logLevelDataLeft( int win, int level, int moves, int obj1, int obj2, int obj3, int obj4 )
	{
		if (!GDPRUtils.CanCollectPlayerData()) 
		{
			return;	
		}
		
		var form = new WWWForm();
		form.AddField( "Win", win.ToString() ); 
		form.AddField( "Level", level.ToString() );
		form.AddField( "Moves", moves.ToString() );
		form.AddField( "Obj1", obj1.ToString() );
		form.AddField( "Obj2", obj2.ToString() );
		form.AddField( "Obj3", obj3.ToString() );
		form.AddField( "Obj4", obj4.ToString() );
		
		sendLogData( form, "hcmlbyuser" );
	}
	
	public void logPurchaseCoins(int level, string itemName, int amount, int price )
	{
		if (!GDPRUtils.CanCollectPlayerData()) 
		{
			return;	
		}
		
		var form = new WWWForm();
		form.AddField( "Name", itemName );
		form.AddField( "Amount", amount.ToString() );
		form.AddField( "Price", price.ToString() );
		form.AddField( "Level", level.ToString() );
		// MaxLevel carries the same value as Level here and in the other purchase and use loggers.
		form.AddField( "MaxLevel", level.ToString() ); 
		sendLogData (form, "hcpurchasev");
	}

	public void logAttemptPurchaseGems(int level, string itemName, int amount, int price )
	{
		if (!GDPRUtils.CanCollectPlayerData()) 
		{
			return;	
		}
		
		var form = new WWWForm();
		form.AddField( "Name", itemName );
		form.AddField( "Amount", amount.ToString() );
		form.AddField( "Price", price.ToString() );
		form.AddField( "Level", level.ToString() );
		form.AddField( "MaxLevel", level.ToString() ); 
		sendLogData (form, "hcpurchasetry");
	}

	/// <summary>
	/// Shared by the booster, move and life purchase loggers, which encode the item in the Name
	/// field and pass it here.
	/// </summary>
	private void logPurchaseItem( int level, string name, int price )
	{
		if (!GDPRUtils.CanCollectPlayerData()) 
		{
			return;	
		}
		
		var form = new WWWForm();
		form.AddField( "Name", name );
		form.AddField( "Level", level.ToString() );
		form.AddField("MaxLevel", level.ToString() );
		form.AddField( "Value", price.ToString() );
		sendLogData( form, "hcitem" );
	}

	public void logPurchaseBoosters( int level, BoosterType type, int amount, int price )
	{
		if (!GDPRUtils.CanCollectPlayerData()) 
		{
			return;	
		}
		
		// The name is the enum name and the amount joined by an underscore: a type named X bought
		// 3 at a time becomes "X_3".
		string boostT = type.ToString()+"_"+amount.ToString();

		logPurchaseItem( level, boostT, price );
	}

	public void logPurchaseMoves( int level, int amount, int price, int attempt )
	{
		if (!GDPRUtils.CanCollectPlayerData()) 
		{
			return;	
		}
		
		// For amount 5 on attempt 2, the name is "Post_move_5_2".
		string boostT = "Post_move_"+amount.ToString()+"_"+attempt.ToString();

		logPurchaseItem( level, boostT, price );
	}

	public void logPurchaseLife( int level, int amount, int price )
	{
		if (!GDPRUtils.CanCollectPlayerData()) 
		{
			return;	
		}
		
		string boostT = "Life_"+amount.ToString();

		logPurchaseItem( level, boostT, price );
	}

	public void logUseBooster(int level, BoosterType type )
	{
		if (!GDPRUtils.CanCollectPlayerData()) 
		{
			return;	
		}
		
		var form = new WWWForm();
		form.AddField("Name", type.ToString() );
		form.AddField("Level", level.ToString());
		form.AddField("MaxLevel", level.ToString());
		sendLogData (form, "hcitemuse");
	}

	public void logAddFreeItem(int level, BoosterType type )
	{
	}

	public void logAddCoins()
	{
	}

	public void logSpendCoins()
	{
	}
	
	public void logConversion(StatsConversions step )
	{
		
		if (!GDPRUtils.CanCollectPlayerData()) 
		{
			return;	
		}
		
		// Sends each step at most once and only moving forward: with step 3 stored, step 2 or 3
		// sends nothing, and step 5 is sent and stored.
		if( PlayerPrefs.GetInt( "StatsConversionStep", 0 ) < (int)step )
		{
			var form = new WWWForm();
			form.AddField( "Step", ((int)step).ToString()); 
		
			sendLogData( form, "hcconversion" );
			// The step is recorded as soon as the request is started; the request's outcome is not
			// checked.
			PlayerPrefs.SetInt( "StatsConversionStep", (int)step );
		}
		
	}


	private void sendLogData( WWWForm form , string handle)
	{
		string gID = getUserId();
		string plstr = getPlatform();
		string verStr = getStatsVersion();
		string ctrStr = getCountryName();
		
		// Any value that came back null gets a fixed placeholder, so all four common fields are
		// always added.
		if (gID == null)
		{
			gID = "ID";
		}
		
		if (plstr == null)
		{
			plstr = "platform";
		}
		
		if (verStr == null)
		{
			verStr = "version";
		}
		
		if (ctrStr == null)
		{
			ctrStr = "country";
		}
		
		form.AddField( "ID", gID ); 
		form.AddField( "Platform", plstr ); 
		form.AddField( "Version", verStr ); 
		form.AddField( "Country", ctrStr ); 

		// The handle becomes the path segment, so each kind of event posts to its own endpoint on
		// the same server.
		string log_url = "https://" + SERVER_NAME + @"/" + handle + @"/";

		// The request object is not kept, so its response and any error are never read.
		UnityWebRequest.Post (log_url, form).Send();
	}
	
	/// <summary>
	/// Reads PlayerPrefs on each call, not the field. If the key is missing, it creates and stores
	/// a new GUID before returning.
	/// </summary>
	public string getUserId()
	{
		string loc_uid = PlayerPrefs.GetString( "myUID", "" );
		if( loc_uid == "" )
		{
			Guid guid = Guid.NewGuid();
			string tmpStr = guid.ToString();
			PlayerPrefs.SetString( "myUID", tmpStr );
			loc_uid = tmpStr;
		}
		return loc_uid;
	}
	
	/// <summary>
	/// Replaces the stored ID used by every later event.
	/// </summary>
	public void setUserId(string strGUI)
	{
		PlayerPrefs.SetString( "myUID", strGUI );
	}
	
	
	private string getPlatform()
	{
		string platformStr = "Platform";
		// Android reports "GOOGLEPLAY", iOS reports "iOS", and every other platform reports
		// "Platform".
		if (Application.platform == RuntimePlatform.Android)
		{
			platformStr = "GOOGLEPLAY";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			platformStr = "iOS";
		}
		return platformStr;
	}

	private string getStatsVersion()
	{
		return "hc1.3.11.2g";
	}

	private string ToCountryCode()
	{
		var code = "zz-US";
		CountryCodes.TryGetValue( Application.systemLanguage, out code );
		return code;
	}

	private string getCountryName()
	{
		return ToCountryCode();
	}
	
	private string getABT()
	{
		string testABT = string.Empty;
		if( PlayerPrefs.HasKey( "ABTestGroup" ) )
		{
			testABT = PlayerPrefs.GetString( "ABTestGroup" );
		}
		else
		{
			testABT = "R";
			// Range with int arguments excludes the maximum, so randNum is 0 or 1, and each group
			// is drawn about half the time. The group is saved, so later calls return it.
			int randNum = UnityEngine.Random.Range( 0,2 );
			if( randNum == 1 )testABT = "T";
			PlayerPrefs.SetString( "ABTestGroup", testABT );
			
		}
		
		return testABT;
		
	}

	
	public string getUIDView()
	{
		string res = "12345678";
		string guuid = getUserId();
		// A GUID string is longer than 8 characters, so this shows its first 8. An ID shorter than
		// 8 characters, set through setUserId, shows "12345678" instead.
		if(guuid.Length >= 8)
		{
			res = guuid.Substring(0,8);
		}
		return res;
	}

}
