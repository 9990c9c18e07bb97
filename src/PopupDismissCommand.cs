using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Closes the top pop-up of the context's stack through its own cancel, or with all set, closes
/// every open pop-up. A closed pop-up leaves the stack at once; ones already destroyed (their
/// scene went away, or they closed while another was on top) are dropped.
/// </summary>
public sealed class PopupDismissCommand
{
	[Inject] public Stack<PopupView> popups { get; set; }

	public void Execute(bool all = false)
	{
		RemoveClosed(popups);
		while (popups.Count > 0)
		{
			PopupView top = popups.Pop();
			if (!all)
			{
				top.OnCancel();
				return;
			}
			top.Hide();
		}
	}

	internal static void RemoveClosed(Stack<PopupView> popups)
	{
		if (popups.All(p => p != null))
			return;
		PopupView[] open = popups.Where(p => p != null).Reverse().ToArray();
		popups.Clear();
		foreach (PopupView p in open)
			popups.Push(p);
	}
}
