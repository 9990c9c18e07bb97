/// <summary>
/// Shown past the last level: more rooms are coming soon. Showing and closing come from PopupView.
/// </summary>
public sealed class HDMapRoomComingSoonPopup : PopupView
{
}
