/*
 * Closing through the parameterless OnCancel first runs the injected next-action command, then
 * hides the popup.
 */
using UnityEngine;
using strange.extensions.command.api;
using DG.Tweening;

public class ServerDataLoadSucceededView : PopupView
{
    [Inject]
    public NextActionCommand nextActionCommand { set; get; }

    public override void OnCancel()
    {
        nextActionCommand.Execute();
        base.OnCancel();
    }
}
