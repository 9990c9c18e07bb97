/*
 * A movable box that turns into a surprise when the mechanic lets it clear. With probability
 * BoosterProbability the surprise is a random stripe or square booster; otherwise it is the
 * special element from createCocos. The box clears without a view clear, leaves the grid, and the
 * surprise is placed in its cell and activated. The view is then told to transform the box into
 * the new element.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.pool.api;
public sealed class ElementSurpriseBox : ElementResistibleAbstract, IElementMovable
{
    [Inject((int)ElementType.SURPRISE_BOX)]
    public override IPool elementPool { get; set; }
    
    [Inject]
    public MechanicSurpriseBox mechanic {get;set;}

    [Inject]
    public ElementCreator elementCreator {get;set;}
    
    /// <summary>
    /// Booster choices that are equally likely; an index is drawn from 0 up to Count minus one.
    /// </summary>
    private List<BoosterType> boosterTypeList;
    
    public ElementSurpriseBox() : base(ElementType.SURPRISE_BOX)
    {
        boosterTypeList = new List<BoosterType>()
        {
            BoosterType.STRIPE_VERTICAL,
            BoosterType.STRIPE_HORIZONTAL,
            BoosterType.SQUARE
        };
    }
    
    public override void clear(bool visible = true)
    {
        if(mechanic.canClear(this))
        {
            IElement surprise = createSurprise();
            
            if(surprise != null)
            {
                // The cell is captured before the box leaves the grid, so the surprise takes the
                // same cell.
                CellHolder ch = Holder;
                base.clear(false);
                grid.RemoveElement(this);
                grid.setElement(surprise, ch);
                surprise.SetElementActive();
                
                viewInterface.TransformElement(Token, surprise.toElementData());
            }
        }
    }
    
    public override void OnRemoveComplete()
    {
        mechanic.clear(this);
        base.OnRemoveComplete();
    }
    
    private IElement createSurprise()
    {
        // Example: with BoosterProbability 0.25, a roll of 0.1 gives a booster and 0.6 gives a
        // special element; with 0 a booster never appears.
        if(Random.Range(0f, 1f) < mechanic.BoosterProbability)
        {
            return createBooster();
        }
        
        return createSpecialElement();
    }
    
    private IElement createBooster()
    {
        int boosterIndex = Random.Range(0, boosterTypeList.Count);
        BoosterType boosterType = boosterTypeList[boosterIndex];
        return elementCreator.createBooster(boosterType);
    }
    
    private IElement createSpecialElement()
    {
        return elementCreator.createCocos();
    }
}
