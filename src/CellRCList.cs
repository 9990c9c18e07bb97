/*
 * Named List of CellRC whose three constructors pass straight through to List: a copy of a
 * sequence, an empty list, or one with a preset capacity.
 */
using System.Collections;
using System.Collections.Generic;

public class CellRCList : List<CellRC> {
    public CellRCList(IEnumerable<CellRC> collection) : base(collection) { }

    public CellRCList() : base() { }

    public CellRCList(int capacity) : base(capacity) { }
}
