/// <summary>
/// Mechanic for calendars. It retains a turn only while calendars exist, and it clears every
/// calendar on release. A calendar can clear only when no cell it covers holds a bush or stone
/// blocker on top, looking through a cage to its protegee. Covered cells run down from RC by height
/// and leftward by width. For example, a 2x2 calendar at row 3, column 5 checks rows 3 and 4 in
/// columns 5 and 4.
/// </summary>
public sealed class MechanicCalendar : MechanicElementAbstract
{
    public MechanicCalendar() : base(ElementType.CALENDAR)
    {
    }

    protected override bool onRetain()
    {
        return base.onRetain() && (Elements.Count > 0);
    }

    protected override void onRelease()
    {
        base.onRelease();
        // A calendar's clear can complete at once and take it out of Elements: a copy is walked.
        new ElementList(Elements).ForEach((IElement e) => e.clear(true));
    }

    public override bool canClear(IElement element)
    {
        bool clearanceStatus = base.canClear(element);
        if (clearanceStatus)
        {
            CellRC rc = element.RC;
            for (int r = 0; clearanceStatus && r < element.Size.height; r++)
            {
                rc.row = element.RC.row + r;
                for (int c = 0; clearanceStatus && c < element.Size.width; c++)
                {
                    rc.column = element.RC.column - c;
                    clearanceStatus = CheckAboveCellOnClear(rc);
                }
            }
        }
        return clearanceStatus;
    }

    private bool CheckAboveCellOnClear(CellRC rc)
    {
        IElement element = grid.getTopElement(rc);
        if (element is IElementCageable)
        {
            element = ((IElementCageable)element).getProtegee();
        }

        return element == null || (element.Type != ElementType.BLOCKER_BUSH && element.Type != ElementType.BLOCKER_STONE);
    }
}
