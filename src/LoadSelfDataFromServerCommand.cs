/// <summary>
/// Starts two coroutines, one loading the player's own data and one loading their level scores;
/// Execute starts both without waiting for either.
/// </summary>
public sealed class LoadSelfDataFromServerCommand : RoomCoroutineAbstract
{
    [Inject]
    public DatabaseManager databaseManager { get; set; }

    public void Execute()
    {
        StartCoroutine(databaseManager.LoadSelfData());
        StartCoroutine(databaseManager.LoadSelfLevelScore());
    }
}
