/*
 * Starts the database manager's level-score load for the given Facebook id as a coroutine and
 * passes the callback through to it.
 */
using System;

public sealed class LoadFriendDataFromServerCommand : RoomCoroutineAbstract
{
    [Inject]
    public DatabaseManager databaseManager { get; set; }

    public void Execute(string fbid, Action<FacebookFriend> callback)
    {
        StartCoroutine(databaseManager.LoadLevelScore(fbid, callback));
    }
}
