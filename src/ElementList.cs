/*
 * A List of IElement under its own name, with the list's empty, capacity and copying constructors.
 */
using System.Collections.Generic;

public class ElementList : List<IElement>
{
    public ElementList(IEnumerable<IElement> collection) : base(collection)
    {
    }

    public ElementList()
    {
    }

    public ElementList(int capacity) : base(capacity)
    {
    }
}
