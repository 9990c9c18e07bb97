/// <summary>
/// Asks for the newer build that remote config names: its button opens the store page, as the
/// rate-us pop-up does, and closes.
/// </summary>
public sealed class UpdatePopupView : PopupView
{
	public void OnUpdate()
	{
		HDRateUsUtil.RateUsMe();
		OnCancel(null);
	}
}
