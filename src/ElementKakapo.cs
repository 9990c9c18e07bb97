/*
 * A kakapo element with one of three colours, which resets to MAGENTA on each instantiation. The
 * colour goes into its view data and its goal descriptor, so goals can be counted per colour. It
 * ignores every hit and is left in place by shuffles.
 */
using UnityEngine;
using strange.extensions.pool.api;
public sealed class ElementKakapo : ElementAbstract
{
    public enum Color : int
    {
        MAGENTA = 0,
        BLUE,
        TEAL
    }
    
    
    [Inject((int)ElementType.KAKAPO)]
    public override IPool elementPool { get; set; }
    
    [Inject]
    public MechanicKakapoFeather mechanic {get;set;}
    
    public const Color DEFAULT_COLOR = Color.MAGENTA;
    private Color color = DEFAULT_COLOR;
    
    
    public ElementKakapo() : base(ElementType.KAKAPO)
    {
    }
    
    public override bool IsShuffling
    {
        get{return false;}
    }
    
    
    public override void onInstantiated()
    {
        base.onInstantiated();
        color = DEFAULT_COLOR;
    }
    
    
    /// <summary>
    /// Returning false ends every hit at once, so the base clear-on-boost path never runs for a
    /// kakapo.
    /// </summary>
    protected override bool onHit(object sender)
    {
        return false;
    }
    
    
    public Color GetColor()
    {
        return color;
    }
    
    public void SetColor(Color newColor)
    {
        if(color != newColor)
        {
            color = newColor;
        }
    }
    
    public override ElementData toElementData()
    {
        ElementData elementData = base.toElementData();
        elementData.color = (int)color;
        return elementData;
    }
    
    public override GoalDescriptor GoalDescriptor
    {
        // The colour is passed as an int, so MAGENTA counts as 0.
        get{return new GoalDescriptor(Type, (int)color);}
    }
}
