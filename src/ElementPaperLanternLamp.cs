/*
 * A movable paper lantern with a random colour and a charge that is always either LIGHT_ON (0) or
 * LIGHT_OFF (1). retain marks the start of a turn while it is on the grid and resets Changed. Each
 * later SetCharge sets Changed. release turns a lit lamp off only if its charge was never set
 * between retain and release. Clearing is allowed only by the mechanic, and the mechanic is told
 * about each removal.
 */
using UnityEngine;
using strange.extensions.pool.api;
public sealed class ElementPaperLanternLamp : ElementResistibleAbstract, IElementMovable
{
    public enum Color : int
    {
        AQUA = 0,
        GREEN,
        PINK,
        PURPLE
    }
    
    
    [Inject((int)ElementType.PAPER_LANTERN_LAMP)]
    public override IPool elementPool { get; set; }
    
    [Inject]
    public MechanicPaperLanternLamp mechanic {get;set;}
    
    private Color color = default(Color);
    public bool Retain {get;private set;}
    public bool Changed {get;private set;}
    
    /// <summary>
    /// Number of Color values, 4, used as the exclusive upper bound when picking a random colour.
    /// </summary>
    static private int ColorsMax;
    
    
    static ElementPaperLanternLamp()
    {
        ColorsMax = System.Enum.GetValues(typeof(Color)).Length;
    }
    
    public ElementPaperLanternLamp() : base (ElementType.PAPER_LANTERN_LAMP, MAX_CHARGE)
    {
        // A colour is picked at construction and picked again on each instantiation.
        SetColor();
    }
    
    public override void onInstantiated()
    {
        base.onInstantiated();
        SetColor();
        
        Retain = false;
        Changed = false;
    }
    
    public Color GetColor()
    {
        return color;
    }
    
    public void SetColor(Color? newColor = null)
    {
        // With no argument, Random.Range(0, 4) gives a colour index from 0 to 3.
        color = newColor == null ? (Color)UnityEngine.Random.Range(0, ColorsMax) : (Color)newColor;
    }
    
    public override ElementData toElementData()
    {
        ElementData elementData = base.toElementData();
        elementData.color = (int)color;
        return elementData;
    }
    
    private const int MAX_CHARGE = 1;
    public const int LIGHT_ON = 0;
    public const int LIGHT_OFF = 1;
    
    public override GoalDescriptor GoalDescriptor
    {
        // Colour and charge both go into the goal, so a lit aqua lamp and an unlit one count as
        // different goals.
        get{return new GoalDescriptor(Type, (int)color, GetCharge());}
    }
    
    
    protected override void SetCharge(int newCharge)
    {
        Changed = true;
        // Any value other than LIGHT_ON becomes LIGHT_OFF; for example 2 or -1 stores 1.
        int charge = (newCharge == LIGHT_ON) ? LIGHT_ON : LIGHT_OFF;
        base.SetCharge(charge);
    }
    
    public void retain()
    {
        // Retains only a lamp that is on the grid and not already retained.
        if (!Retain &&
            grid.ContainsElement(this)) 
        {
            Retain = true;
            Changed = false;
        }
    }
    
    public void release()
    {
        if (Retain)
        {
            Retain = false;
            int charge = GetCharge();
            // Example: retained with charge 0, nothing sets the charge, then release stores 1. If
            // a hit had set the charge in between, release leaves it as it is.
            if (Changed == false &&
                charge == LIGHT_ON)
            {
                SetCharge(LIGHT_OFF);
            }
        }
	}
    
    public override void clear(bool visible = true)
    {
        if(mechanic.canClear(this))
        {
            base.clear(visible);
        }
    }
    
    public override void OnRemoveComplete()
    {
        mechanic.clear(this);
        base.OnRemoveComplete();
    }
}
