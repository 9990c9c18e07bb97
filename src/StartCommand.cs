/*
 * Starts the server load of the player's own data one frame after Execute is called.
 */
using System.Collections;

public sealed class StartCommand : RoomCoroutineAbstract
{
    [Inject]
    public LoadSelfDataFromServerCommand loadSelfDataFromServerCommand { get; set; }

    public void Execute()
    {
        StartCoroutine(routine());
    }

    private IEnumerator routine()
    {
        // Waits one frame before loading. If there is no room root, this routine never runs.
        yield return null;
        loadSelfDataFromServerCommand.Execute();
    }
}
