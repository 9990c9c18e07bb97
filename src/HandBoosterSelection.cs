/*
 * Tracks the single selected hand booster type, with NONE meaning no selection, and tells the
 * injected view as selections turn off and on.
 */
using strange.extensions.injector;

public class HandBoosterSelection
{
    [Inject]
    public ViewInterface viewInterface { get; set; }

    private BoosterType handBoosterType;

    public BoosterType Value
    {
        get {
            return handBoosterType;
        }
        set {
            // Switching between two types sends a deselect for the old type, then a select for the
            // new one. NONE is never reported, and setting the current value sends nothing.
            if (handBoosterType != value)
            {
                if (!IsEmpty)
                {
                    viewInterface.handBoosterSelected(handBoosterType, false);
                }
                handBoosterType = value;
                if (!IsEmpty)
                {
                    viewInterface.handBoosterSelected(handBoosterType, true);
                }
            }
        }
    }

    public HandBoosterSelection()
    {
        handBoosterType = BoosterType.NONE;
    }

    public bool IsEmpty
    {
        get { return handBoosterType == BoosterType.NONE; }
    }

    public void clear()
    {
        Value = BoosterType.NONE;
    }
    
}
