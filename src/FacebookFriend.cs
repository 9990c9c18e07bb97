using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// A friend keyed by a hashed Facebook id, holding per-level scores parsed from server text.
/// </summary>
public class FacebookFriend
{
	Sprite profilePicture;
	string fbid_md5 = "";
	string fbname = "";
	/// <summary>
	/// Maps level number to a pair (end type, score).
	/// </summary>
	Dictionary<int, KeyValuePair<int, int>> scoreMap;

	public FacebookFriend (string fbid_md5, string fbname)
	{
		this.fbid_md5 = fbid_md5;
		this.fbname = fbname;
		scoreMap = new Dictionary<int, KeyValuePair<int, int>>();
	}

	/// <summary>
	/// Returns -1 when no scores are stored.
	/// </summary>
	public int GetHighestLevel ()
	{
		int level = -1;
		foreach (int key in scoreMap.Keys) {
			level = Mathf.Max (level, key);
		}
		return level;
	}

	public string GetFacebookID ()
	{
		return fbid_md5;
	}

	public string GetFacebookName ()
	{
		return fbname;
	}

	public void SetProfilePicture (Sprite sprite)
	{
		this.profilePicture = sprite;
	}

	public Sprite GetProfilePicture ()
	{
		return profilePicture;
	}

	/// <summary>
	/// Reads triples of "level;score;stars;". For example, "3;500;1;4;800;2" gives levels 3 and
	/// 4. An empty field stops the parse, and a trailing partial triple is ignored.
	/// </summary>
	public void AddScoresFromServerData (string rawText)
	{
		string[] parts = rawText.Split (';');
		for (int i = 0; i + 2 < parts.Length; i += 3) {
			if (parts [i] == "" || parts [i + 1] == "" || parts [i + 2] == "") {
				break;
			}

			// int.Parse throws on text that is not a number. Add throws if the same level appears
			// twice, either in one string or across calls.
			int levelNumber = int.Parse (parts [i]);
			int score = int.Parse (parts [i + 1]);
			int stars = int.Parse (parts [i + 2]);
			scoreMap.Add (levelNumber, new KeyValuePair<int, int> (score, stars));
		}
	}

	/// <summary>
	/// Returns the Key of the stored pair, which is the score. An unknown level
	/// returns 0.
	/// </summary>
	public int GetScore (int levelNumber)
	{
		if (scoreMap.ContainsKey (levelNumber))
			return scoreMap [levelNumber].Key;

		return 0;
	}
}
