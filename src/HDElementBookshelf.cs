/*
 * A two-by-one bookshelf holding up to five books in fixed slots; its charge is the number of
 * filled slots, and attempts to set a charge are ignored. A boost hit pops the first book found. A
 * match hit pops the first book whose colour matches the first element of the match. A popped book
 * is activated under a new activity and counts toward its goal. The view gets the shelf data with
 * the book and goal attached, and an empty shelf clears itself.
 */
using System;
using System.Linq;
using UnityEngine;
using strange.extensions.pool.api;

public class HDElementBookshelf : ElementResistibleAbstract
{
    public HDElementBookshelf() : base(ElementType.BOOKSHELF, MAX_BOOKS)
    {}
    
    public const int MAX_BOOKS = 5;
    
    private HDElementBook[] booksArray = new HDElementBook[MAX_BOOKS];
    public static readonly ElementSize size = new ElementSize(2, 1);
    public override ElementSize Size{get{return size;}}

    public override void onInstantiated()
    {
        base.onInstantiated();
        for (int i = 0; i < MAX_BOOKS; ++i)
        {
            booksArray.SetValue(null, i);
        }
    }

    /// <summary>
    /// The index is clamped to 0–4, and a filled slot there is overwritten; for example, index 7
    /// writes slot 4.
    /// </summary>
    public void PushBook(HDElementBook book, int index)
    {
        index = Mathf.Max(0, Mathf.Min(index, MAX_BOOKS-1));
        booksArray.SetValue(book, index);
        grid.AddElement(book);
    }

    /// <summary>
    /// Scans the slots in order and takes the first filled one. A null or NONE colour matches any
    /// book; any other colour skips books of a different colour.
    /// </summary>
    private HDElementBook PopBook(ElementColor? color = null)
    {
        HDElementBook result = null;
        for (int i = 0; i < MAX_BOOKS; ++i)
        {
            HDElementBook currentBook = booksArray[i];
            if (currentBook != null)
            {
                if (color != null &&
                    color != ElementColor.NONE &&
                    currentBook.Color != color)
                {
                    continue;
                }
                result = currentBook;
                booksArray.SetValue(null, i);
                break;
            }
        }
        return result;
    }

    override public GoalDescriptor GoalDescriptor
    {
        get{return new GoalDescriptor(Type, 0, GetCharge());}
    }

    /// <summary>
    /// Counts filled slots: books in slots 0 and 3 give a charge of 2.
    /// </summary>
    override public int GetCharge()
	{
		int result = 0;
		for (int i = 0; i < MAX_BOOKS; ++i)
		{
			if (booksArray[i] != null)
			{
				result++;
			}
		}
		return result;
    }
    
    override protected void SetCharge(int newCharge)
    {}

    override public void initCharge(int value)
    {}
    
    override protected bool onHit(object sender)
    {
        bool result = false;

        HDElementBook book = null;
        if (sender is IBoostable)
        {
            book = PopBook();
        }
        else if (sender is ElementMatches)
        {
            // The colour comes from the first element of the match, and only if that element is
            // colourable; otherwise no book is popped and the hit ends.
            IElementColorable colorable = (sender as ElementMatches).ElementAt(0) as IElementColorable;
            if (colorable != null)
            {
                book = PopBook(colorable.Color);
            }
        }

        if (book != null)
        {
            ElementActivity elementActivityUp = elementActivityList.Create("Bookshelf-Hits-Book");
            result = true;

            book.SetElementActive();
            elementActivityUp.Add(book);

            GoalData? boostData = HDGlobal.LevelConfig.Objective.MeasureGoal(book.GoalDescriptor);
            
            ElementData elementData = toElementData();
            // This replaces the slot array from toElementData with the popped book's data and its
            // goal data.
            elementData.custom = new object[]{book.toElementData(), boostData};
            
            viewInterface.onElementChanged(elementData);

            // Example: slots red, empty, blue, with a blue match, pop slot 2 and leave a charge of
            // 1. A later red match empties the shelf, which then clears itself.
            if(GetCharge() == 0)
            {
                clear(true);
            }
        }
        
        return result;
    }

    override protected bool resist(IElement activator)
    {
        return true;
    }

    override public ElementData toElementData()
    {
        ElementData elementData = base.toElementData();
        // Slot data is nullable. An empty slot stores a default ElementData, because setting null
        // into a value-type array resets the element to its default.
        ElementData[] dataArr = new ElementData[5];
        for (int i = 0; i < 5; ++i)
        {
            HDElementBook book = booksArray[i];
            dataArr.SetValue(book == null ? (ElementData?)null : book.toElementData(), i);
        }
        elementData.custom = dataArr;
        return elementData;
    }
}
