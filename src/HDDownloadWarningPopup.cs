/// <summary>
/// Cancelling this popup runs the base cancel, then returns to the room list through HDRoomRoot.
/// </summary>
public sealed class HDDownloadWarningPopup : PopupView {
    public override void OnCancel() {
        base.OnCancel();
        HDRoomRoot.instance.ShowRoomList();
    }
}
