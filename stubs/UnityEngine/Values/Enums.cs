// Stand-in for the Unity engine (UnityEngine plain enums): the members the game names.
namespace UnityEngine
{
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown = 42,
	}

	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

	public enum KeyCode { Escape = 27, R = 114 }

	public enum TextureFormat { RGB24 = 3 }

	public enum DeviceOrientation { Portrait = 1 }

	/// <summary>
	/// Holds none of Unity's three reachability members.
	/// </summary>
	public enum NetworkReachability { }
}
