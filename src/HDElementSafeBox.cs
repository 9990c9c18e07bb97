/*
 * A safe box that switches between CLOSE (charge 1) and OPEN (charge 0) on a boost hit or a
 * successful match. onHit computes the new charge and shows it right away, but the stored charge
 * is committed only when the element next goes passive. Hits are refused until then. Opening a
 * closed box just sends the new state. Hitting an open box creates a ring, adds it to the grid
 * under its own activity, counts the ring's goal and closes the box again.
 */
using UnityEngine;
using strange.extensions.pool.api;
public sealed class HDElementSafeBox : ElementResistibleAbstract
{
    [Inject]
    public ElementCreator elementCreator {get;set;}
    
    private HDElementSafeBoxRing ring;
    public const byte MAX_CHARGE = 1;
    public const byte OPEN = 0;
    public const byte CLOSE = 1;

    /// <summary>
    /// chargeIsChanging stays true from the hit until the commit in OnActiveChanged; newCharge
    /// holds the value waiting to be committed.
    /// </summary>
    private bool chargeIsChanging;
    private int newCharge;
    
    /// <summary>
    /// True only while onHit runs, so the passive step inside it does not commit the charge too
    /// early.
    /// </summary>
    private bool hitIsInProcess;

    public HDElementSafeBox() : base(ElementType.SAFEBOX, MAX_CHARGE)
    {}

    /// <summary>
    /// The view is updated directly from onHit, so the base CompleteChange is skipped.
    /// </summary>
    override public void CompleteChange()
    {}

    override protected bool onHit(object sender)
    {
        bool result = false;
        
        bool isHit = false;
        if (sender is IBoostable)
        {
            isHit = true;
        }
        else
        {
            var matches = sender as ElementMatches;
            if (matches != null &&
                matches.Success)
            {
                isHit = true;
            }
        }

        if (isHit &&
            !chargeIsChanging &&
            !hitIsInProcess)
        {
            hitIsInProcess = true;
            chargeIsChanging = true;
            
            // The element goes passive and then active again, starting a fresh activity for this
            // hit; hitIsInProcess stops this passive step from committing.
            SetActionComplete();
            SetElementActive();

            var elementData = toElementData();
            if (GetCharge() > 0)
            {
                newCharge = OPEN;
            }
            else
            {
                ElementActivity elementActivityUp = elementActivityList.Create("Safebox-Hits-Ring");

                ring = elementCreator.CreateSafeBoxRing();
                grid.AddElement(ring);
                ring.SetElementActive();
                elementActivityUp.Add(ring);

                GoalData? boostData = HDGlobal.LevelConfig.Objective.MeasureGoal(ring.GoalDescriptor);
                elementData.custom = new object[]{ring.toElementData(), boostData};
                
                newCharge = CLOSE;
            }
            
            hitIsInProcess = false;
            // The data was built before the commit, so the pending charge is written into it; the
            // view shows 0 while GetCharge still reports 1.
            elementData.charge = newCharge;
            viewInterface.onElementChanged(elementData);
            result = true;
        }

        return result;
    }
    
    override protected bool resist(IElement activator)
    {
        return true;
    }

    protected override void OnActiveChanged()
    {
        base.OnActiveChanged();
        
        // Example: a closed box hit by a boost stores newCharge 0, and the charge becomes 0 here
        // once the activity ends.
        if(IsPassive() && chargeIsChanging && !hitIsInProcess)
        {
            initCharge(newCharge);
            chargeIsChanging = false;
        }
    }
}
