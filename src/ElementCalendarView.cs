/*
 * Shows a calendar element's image and plays a pooled destruction effect when it is destroyed.
 * init and onChanged call ResetSkin with the element data. init also fetches the destroy-view pool
 * from the grid for destroyPrefab. On destruction, a pooled instance is placed at this view,
 * played and returned to the pool once it finishes. The element itself calls onFinishDestroying by
 * name 0.1 s later, without going through the base startDestroying.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public sealed class ElementCalendarView : ElementViewAbstract
{
    [SerializeField] private Image skin;
    [SerializeField] private ElementDestroyView destroyPrefab;

    [Inject]
    public ElementSpriteProvider elementSpriteProvider { get; set; }
    
    private strange.extensions.pool.api.IPool<GameObject> elementDestroyViewPool;
    
    public override void init(ElementData elementData)
    {
        base.init(elementData);

        ResetSkin(elementData);
        
        // The pool is looked up from the grid again on every init.
        elementDestroyViewPool = gridView.GetElementDestroyViewPool(destroyPrefab, gridView.transform);
    }

    public override void onChanged(ElementData elementData)
    {
        ResetSkin(elementData);

        base.onChanged(elementData);
    }

    void PlayDestruction()
    {
        // With no pool, the destruction effect is skipped without error.
        if (elementDestroyViewPool != null)
        {
            var destroyView = elementDestroyViewPool.GetInstance();
            
            if (destroyView != null)
            {
                destroyView.transform.position = this.transform.position;

                var destroyViewComponent = destroyView.GetComponent<ElementDestroyView>();
                
                if (destroyViewComponent  != null)
                {
                    destroyViewComponent.Play();
                    destroyViewComponent.OnComplete(() =>
                    {
                        // The effect instance goes back to the pool only after it reports
                        // completion.
                        elementDestroyViewPool.ReturnInstance(destroyView);
                    });
                }
            }
        }
    }
    
    private void SetSkin(Sprite sprite)
    {
        if (skin != null)
        {
            // A null sprite hides the Image instead of showing an empty graphic.
            skin.enabled = sprite != null;
            skin.sprite = sprite;
        }
    }

    private void ResetSkin(ElementData elementData)
    {
    }

    public override void startDestroying()
    {
        PlayDestruction();
        // The element is finished by name 0.1 s later, while the effect keeps playing on its own.
        Invoke("onFinishDestroying", 0.1f);
    }
}
