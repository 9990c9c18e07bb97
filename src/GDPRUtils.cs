using System.Linq;
using UnityEngine;

/// <summary>
/// Data-collection consent kept in PlayerPrefs. Players outside the EU/EEA are never asked and
/// count as consenting; an EU player consents only by accepting the GDPR popup.
/// </summary>
public static class GDPRUtils
{
    private const string GDPR_SHOWED = "GDPR-Showed";
    private const string OPTOUT_DATA_COLLECTING = "GDPR-OptOut-Data-Collecting";
    private const string PRIVACY_AND_TERM_ACCEPTED = "GDPR-Privacy-And-Term-Accepted";

    // EU members, the other EEA states and the UK, by ISO region code.
    private static readonly string[] euRegions = {
        "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE",
        "IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE",
        "IS", "LI", "NO", "GB"
    };

    /// <summary>
    /// From the device region (PreciseLocale), e.g. "DE" or "de_DE"; the country is its last two
    /// letters.
    /// </summary>
    public static bool IsEUCountry()
    {
        string region = (PreciseLocale.GetRegion() ?? string.Empty).Trim().ToUpperInvariant();
        if (region.Length > 2)
        {
            region = region.Substring(region.Length - 2);
        }
        return euRegions.Contains(region);
    }

    /// <summary>
    /// 0 until the GDPR popup has been answered.
    /// </summary>
    public static int GetGDPRShowed()
    {
        return PlayerPrefs.GetInt(GDPR_SHOWED, 0);
    }

    public static void SetGDPRShowed()
    {
        PlayerPrefs.SetInt(GDPR_SHOWED, 1);
    }

    /// <summary>
    /// The popup's answer: true when the player accepts data collection, false when they decline.
    /// </summary>
    public static void SetOPTOUTDataCollecting(bool value)
    {
        PlayerPrefs.SetInt(OPTOUT_DATA_COLLECTING, value ? 1 : 0);
    }

    public static void SetPravicyAndTermAccepted()
    {
        PlayerPrefs.SetInt(PRIVACY_AND_TERM_ACCEPTED, 1);
    }

    public static bool CanCollectPlayerData()
    {
        return !IsEUCountry() || PlayerPrefs.GetInt(OPTOUT_DATA_COLLECTING, 0) == 1;
    }

    /// <summary>
    /// The rate-us prompt is not used for a player who has not consented to data collection.
    /// </summary>
    public static bool IsNORateUse()
    {
        return !CanCollectPlayerData();
    }
}
