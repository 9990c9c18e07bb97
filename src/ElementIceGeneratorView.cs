/*
 * Ice generator view whose ResetView is empty, so init and onChanged behave exactly as the base
 * calls do.
 */
using Spine.Unity;

public sealed class ElementIceGeneratorView : ElementViewAbstract
{
    public SkeletonGraphic skeletonGraphic;

    private void ResetView(ElementData elementData)
    {
        
    }

    public override void init(ElementData elementData) {
        base.init(elementData);
        ResetView(elementData);
    }

    public override void onChanged(ElementData elementData) {
        ResetView(elementData);
        
        base.onChanged(elementData);
    }
}
