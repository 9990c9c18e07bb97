/// <summary>
/// Bound and injected where lives are bought; a life purchase shows no congratulations of its own.
/// </summary>
public sealed class PopupLifePurchaseCongratsCommand
{
}
