/// <summary>
/// Build facts shown to the player. BUILD_VERSION is the version the stats also report.
/// </summary>
public static class Constants
{
    public const string BUILD_VERSION = HDConst.STATS_VERSION;
}
