/*
 * Bookshelf element holding up to five books, each its own HDElementBookView placed in a matching
 * holder. init reads the ElementData array in custom and creates a book for each valid token among
 * the first five entries. onChanged expects custom to be a two-item array holding the removed
 * book's ElementData and a GoalData. It drops the matching book from bookList and either throws it
 * to the goal or plays its local removal. Base change handling runs only while books remain, and
 * destruction waits one second before the base behaviour.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.pool.api;
using UnityEngine;

public sealed class HDElementBookshelfView : ElementViewAbstract
{
    [SerializeField] private Transform[] bookHolders;

    private IList<HDElementBookView> bookList = new List<HDElementBookView>(5);

    public override void init(ElementData elementData)
    {
        base.init(elementData);

        var accessory = elementData.custom as ElementData[];
        // Requires custom to hold at least five entries and bookHolders at least five transforms;
        // slot i goes to holder i.
        for (int i = 0; i < 5; i++)
        {
            var element = accessory[i];
            if (element.token.isValid())
            {
                var holder = bookHolders[i];
                var book = gridView.GetElementInstance(element.type, holder) as HDElementBookView;
                // Unity's bool check on the component is false for a missing or destroyed view, so
                // a failed instance leaves that slot empty.
                if (book)
                {
                    bookList.Add(book);
                    book.init(element);
                    book.transform.localPosition = Vector3.zero;
                }
            }
        }
    }

    public override void onChanged(ElementData elementData)
    {
        var custom = elementData.custom as object[];
        if (custom != null && custom.Length == 2)
        {
            object td;
            if ((td = custom[0]) is ElementData)
            {
                var dataView = (ElementData) td;
                if (dataView.token.isValid())
                {
                    // t caches the count; the loop breaks straight after RemoveAt, so the shifted
                    // list is not indexed again.
                    for (int index = 0, t = bookList.Count; index < t; index++)
                    {
                        var bookView = bookList[index];
                        if (bookView != null && bookView.Token == dataView.token)
                        {
                            bookList.RemoveAt(index);
                            // With a valid goal the book is thrown there and the break skips
                            // StartRemoving; with no GoalData or an invalid token it plays its
                            // local removal instead.
                            if ((td = custom[1]) is GoalData)
                            {
                                GoalData dataGoal = (GoalData)td;
                                if (dataGoal.token.isValid())
                                {
                                    gridView.ThrowElementIntoGoal(bookView, dataGoal);
                                    break;
                                }
                            }
                            
                            bookView.StartRemoving();
                            break;
                        }
                    }
                }
            }
        }

        // Once the last book is gone, base.onChanged is not called for this change.
        if (bookList.Any())
        {
            base.onChanged(elementData);
        }
    }

    public override void startDestroying()
    {
        StartCoroutine(CoroutineDestroying());
    }

    private IEnumerator CoroutineDestroying()
    {
        yield return new WaitForSeconds(1f);
        base.startDestroying();
    }
}
