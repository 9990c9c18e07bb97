/*
 * Queues pairs of a grid element and its replacement, then on Execute swaps each still-active
 * source out of its holder for the destination and tells the view. setReplacement must run before
 * Execute: each call marks the source active, takes a pooled record from a stack and appends it to
 * a list. Execute drains that list in order, and every record, applied or skipped, is cleared and
 * pushed back on the stack for reuse.
 */
using System.Linq;
using System.Collections.Generic;
using strange.extensions.command.impl;

public sealed class ElementReplaceCommand : MatchGameCommand
{
	const int REPLACEMENT_CAPACITY = 40;
	List<ElementReplacement> replacementList = new List<ElementReplacement>(REPLACEMENT_CAPACITY);
	Stack<ElementReplacement> replacementStack = new Stack<ElementReplacement>(REPLACEMENT_CAPACITY);

	[Inject]
	public ElementActivityList elementActivityList { get; set; }

	private class ElementReplacement
	{
		public IElement source;
		public IElement destination;

		public ElementReplacement()
		{
			clear();
		}

		public void clear()
		{
			source = null;
			destination = null;
		}

		public ElementReplaceData toElementReplaceData()
		{
			var source = this.source == null ? default(Token) : this.source.Token;
			var destination = this.destination == null ? default(ElementData) : this.destination.toElementData();
			return new ElementReplaceData(source, destination);
		}
	}

	public ElementReplaceCommand() : base()
	{
		// Prefills the pool so the first 40 queued replacements allocate nothing; beyond that
		// setReplacement adds one record at a time.
		addReplacement(REPLACEMENT_CAPACITY);
	}

	void addReplacement(int count)
	{
		for (int k = 0; k < count; ++k)
			replacementStack.Push(new ElementReplacement());
	}

	public void setReplacement(IElement source, IElement destination)
	{
		// A null source queues nothing, while a null destination is queued and then skipped by
		// Execute.
		if (source == null)
			return;

		source.SetElementActive();

		if (replacementStack.Count() == 0)
			addReplacement(1);

		var replacement = replacementStack.Pop();
		replacement.source = source;
		replacement.destination = destination;
		replacementList.Add(replacement);
	}

	public override void Execute()
	{
		var activity = elementActivityList.Create("Replacement");

		while (replacementList.Count() > 0)
		{
			var replacement = replacementList[0];
			// Records whose source is no longer active, or that lack a destination, are dropped
			// without touching the grid.
			if (replacement != null && replacement.source != null && replacement.source.IsActive() && replacement.destination != null)
			{
				// The holder is read before removal because the destination is placed into that
				// same holder.
				var holder = replacement.source.Holder;
				grid.RemoveElement(replacement.source);
				grid.setElement(replacement.destination, holder);
				replacement.destination.SetElementActive();
				activity.Add(replacement.destination);
				viewInterface.elementReplacingStart(replacement.toElementReplaceData());
			}
			replacementList.RemoveAt(0);
			replacement.clear();
			replacementStack.Push(replacement);
		}
	}
}
