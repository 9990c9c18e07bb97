/*
 * Shuffles the grid's shuffle-eligible top elements, keeping the grid disabled until the view
 * calls back that the shuffle is over.
 */
using System;
using UnityEngine;
using System.Linq;
public sealed class GridShuffleCommand : MatchGameCommand {
    [Inject] public GameOverCommand gameOverCommand { get; set; }

    public override void Execute()
    {
        grid.RetainDisabled(true);
        var elements = selectElements();
        viewInterface.OnGridShufflingBegin(elements.Select<IElement, Token>(e => e.Token), OnComplete);

        // Up to 100 attempts, each shuffling the previous arrangement again; an empty selection or
        // 100 failures ends the game with NO_MORE_AVAILABLE_SHUFFLES.
        bool failedToShuffle = true;
        if (elements.Count() > 0)
            for (int k = 100; failedToShuffle && k > 0; k--)
                failedToShuffle = !shuffleElements(elements);
        if (failedToShuffle)
        {
            gameOverCommand.Execute(GameResult.NO_MORE_AVAILABLE_SHUFFLES);
        }
        else
        {
            viewInterface.OnGridShufflingComplete(elements.Select<IElement, ElementData>((e) => e.toElementData()));
        }
    }

	void OnComplete()
	{
		grid.RetainDisabled(false);
	}

	bool shuffleElements(ElementList elements)
	{
        int count = elements.Count();
        for (int k = 0; k < count-1; k++)
        {
            // Fisher-Yates: integer Random.Range excludes its max, so c lies in k..count-1; with
            // count 4 and k 0, it picks 0 to 3.
            int c = UnityEngine.Random.Range(k, count);
            grid.swapElement(elements.ElementAt(k), elements.ElementAt(c));
        }
        // Accepted only when no match is already on the board and at least one swap would make
        // one.
        return grid.hasInstantMatches() == false && grid.randomCandidateMatches().Success;
	}

    ElementList selectElements()
	{
        ElementList elements = new ElementList();
        grid.ForEachTop(element =>
        {
            if (element.IsShuffling)
                elements.Add(element);
            return true;
        });
        return elements;
	}
}
