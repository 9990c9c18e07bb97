// Stand-ins for device and analytics plugins: PreciseLocale (region from the machine's culture), GooglePlayDownloader (no Android device: no expansion file), Kochava (analytics: nothing goes out).
using System.Globalization;

public static class PreciseLocale
{
	// The two-letter region of the machine's culture; "US" where the culture names none.
	public static string GetRegion()
	{
		try
		{
			var region = new RegionInfo(CultureInfo.CurrentCulture.Name);
			return region.TwoLetterISORegionName.Length == 2 ? region.TwoLetterISORegionName : "US";
		}
		catch (System.ArgumentException) { return "US"; }
	}
}

public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid() => false;
	public static string GetExpansionFilePath() => null;
	public static string GetMainOBBPath(string expansionFilePath) => null;
	public static string GetPatchOBBPath(string expansionFilePath) => null;
	public static void FetchOBB() { }
}

namespace Kochava
{
	public enum EventType { Purchase }

	public class Event
	{
		public Event(EventType type) { }
		public double price;
		public string currency;
		public string name;
		public void setReceiptFromGooglePlayStore(string receiptJson, string signature) { }
	}

	public static class Tracker
	{
		public static void SendEvent(Event kochavaEvent) { }
	}
}
