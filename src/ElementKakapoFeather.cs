/*
 * A simple element whose clear is allowed only when the kakapo feather mechanic says so. Before
 * clearing, it points the view at the kakapo the mechanic finds. The mechanic hears about each
 * removal before the instance returns to its pool.
 */
using UnityEngine;
using strange.extensions.pool.api;
public sealed class ElementKakapoFeather : ElementSimpleAbstract
{
    [Inject((int)ElementType.KAKAPO_FEATHER)]
    public override IPool elementPool { get; set; }
    
    [Inject]
    public MechanicKakapoFeather mechanic {get;set;}
    
    [Inject]
    public ElementCreator elementCreator {get;set;}
    
    public ElementKakapoFeather() : base(ElementType.KAKAPO_FEATHER)
    {
    }
    
    public override void clear(bool visible = true)
    {
        if(mechanic.canClear(this))
        {
            IElement kakapo = mechanic.FindKakapo();
            if(kakapo != null)
            {
                // The view gets the kakapo token as the flight target before base.clear asks it to
                // clear the feather.
                viewInterface.SetElementTarget(Token, kakapo.Token);
            }
            
            base.clear(visible);
        }
    }
    
    public override void OnRemoveComplete()
    {
        mechanic.clear(this);
        base.OnRemoveComplete();
    }
}
