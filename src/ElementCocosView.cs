/*
 * Cocos element view that replaces the default destruction with a pooled particle effect fetched
 * from the grid. Destroying hides the bean and places a pooled effect at the element, then
 * finishes destruction 0.1 seconds later when an effect played, or at once otherwise.
 */
using System.Collections;
using UnityEngine;

public class ElementCocosView : ElementViewAbstract
{
    [SerializeField] private ElementDestroyView destroyPrefab;
    private const int DESTROY_VIEW_POOL_CAPACITY = 27;
    private strange.extensions.pool.api.IPool<GameObject> elementDestroyViewPool;

    public override void init(ElementData elementData) {
        base.init(elementData);

        elementDestroyViewPool = gridView.GetElementDestroyViewPool(destroyPrefab, gridView.transform, 0);
    }

    private float PlayDestructionAnimation()
    {
        // The returned delay stays 0 whenever the pool, an instance or its ElementDestroyView is
        // missing, which makes startDestroying finish immediately.
        float length = 0F;

        if (elementDestroyViewPool != null)
        {
            var instance = elementDestroyViewPool.GetInstance();
            
            if (instance != null)
            {
                instance.transform.position = transform.position;

                var destroyView = instance.GetComponent<ElementDestroyView>();
                
                if (destroyView != null)
                {
                    destroyView.Play();
                    // The effect goes back to the pool once its particles have died out,
                    // independent of the 0.1 second delay used for finishing destruction.
                    destroyView.OnComplete(() => { elementDestroyViewPool.ReturnInstance(instance); });
                    length = 0.1F;
                }
            }
        }

        return length;
    }

    public override void startDestroying() {
        SetBean(false);
        var complateTime = PlayDestructionAnimation();

        if (complateTime > 0)
            StartCoroutine(CoroutineCompleteDestruction(complateTime));
        else
            onFinishDestroying();
    }

    IEnumerator  CoroutineCompleteDestruction(float delayInSeconds)
    {
        yield return new WaitForSeconds(delayInSeconds);

        onFinishDestroying();
    }
}
