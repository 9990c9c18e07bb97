/*
 * Requests the level configuration and, once the service reports completion, detaches its callback
 * and runs the level setup command.
 */
#pragma warning disable CS0618, CS0649
using System;
using UnityEngine;

public sealed class LevelStartCommand : MatchGameCommand
{
	[Inject] public ILevelConfigService levelConfigService { get; set; }
	[Inject] public LevelLogService levelLogService { get; set; }
	[Inject] public LevelSetupCommand levelSetupCommand { get; set; }

	public override void Execute()
    {
		// The callback is registered before request() so it is in place whenever the service
		// completes.
		levelConfigService.onComplete( new Action( onLevelConfigComplete ) );
		levelConfigService.request();
	}

	private void onLevelConfigComplete()
    {
		// Clearing the callback keeps a later completion from running level setup a second time.
		levelConfigService.onComplete( null );
		if (Application.platform == RuntimePlatform.Android)
        {
			Application.platform.ToString();
		}

		levelSetupCommand.Execute();
    }
}
