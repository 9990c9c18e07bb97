/*
 * Plain coloured element view: its sprite comes from the injected ElementSpriteProvider, and a
 * child object shows whether it carries a bonus-room bean. Destruction, flying to a goal and
 * Remove each first call HDBonusRoomBeanCounter.instance.AnimateBeanCollecting. That call counts
 * and animates the bean only while it is shown, then hides it, so repeated calls count it once.
 * Destruction plays a pooled effect and finishes 0.1 s later, or at once when no effect could be
 * played.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.pool.api;
using strange.extensions.injector.impl;
using System.Collections;

public sealed class HDElementSimpleView : ElementViewAbstract
{
    [SerializeField] public Image skin;
    [SerializeField] public GameObject bean;
    [SerializeField] private ElementDestroyView destroyPrefab;

    [Inject] public ElementSpriteProvider elementSpriteProvider { get; set; }

    // Pools
    private const int DESTROY_VIEW_POOL_CAPACITY = 27;
    private IPool<GameObject> elementDestroyViewPool;

    public override void init(ElementData elementData)
    {
        base.init(elementData);

        SetSkin(elementData);

        SetBean(elementData.hasBean);

        // Fetched from gridView on each init, using this view's destroyPrefab and the grid's
        // transform.
        elementDestroyViewPool = gridView.GetElementDestroyViewPool(destroyPrefab, gridView.transform, 49);
    }

    public override void onChanged(ElementData elementData)
    {
        SetSkin(elementData);

        // When the child token maps to an ElementBubbleView, it is set to the ATTACH_TO_ELEMENT
        // stage and attached as this element's container; Unity's bool check skips null and other
        // view types.
        ElementBubbleView containerView = gridView.GetElementView(elementData.child.token) as ElementBubbleView;
        if (containerView)
        {
            containerView.SetStage(ElementBubbleView.Stage.ATTACH_TO_ELEMENT);
            SetContainer(containerView);
        }

        base.onChanged(elementData);
    }

    /// <summary>
    /// Returns 0.1 when a pooled instance with an ElementDestroyView started playing, else 0; the
    /// effect returns itself to the pool on completion.
    /// </summary>
    private float PlayDestructionAnimation()
    {
        float delay = 0;

        if (elementDestroyViewPool != null)
        {
            GameObject instance = elementDestroyViewPool.GetInstance();

            if (instance != null)
            {
                instance.transform.position = transform.position;

                var destroy = instance.GetComponent<ElementDestroyView>();

                if (destroy != null)
                {
                    destroy.Play();
                    destroy.OnComplete(() => elementDestroyViewPool.ReturnInstance(instance));

                    delay = 0.1f;
                }
            }
        }

        return delay;
    }

    public void SetSkin(ElementData elementData)
    {
        Sprite sprite = elementSpriteProvider.fetch(elementData);

        if (skin != null)
        {
            // A null sprite disables the Image rather than drawing an empty graphic.
            skin.enabled = sprite != null;
            skin.sprite = sprite;
        }
    }

    public override void startDestroying()
    {
        // Runs before the effect, so the bean flight starts from this element's current position.
        HDBonusRoomBeanCounter.instance.AnimateBeanCollecting(this);

        float delay = PlayDestructionAnimation();

        if (delay > 0)
        {
            StartCoroutine(CoroutineCompleteDestruction(delay));
        }
        else
        {
            onFinishDestroying();
        }
    }

    private IEnumerator CoroutineCompleteDestruction(float delayInSeconds)
    {
        yield return new WaitForSeconds(delayInSeconds);
        onFinishDestroying();
    }

    public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        HDBonusRoomBeanCounter.instance.AnimateBeanCollecting(this);

        base.startFlyingToGoal(goalView, goalData);
    }

    public override bool Remove()
    {
        HDBonusRoomBeanCounter.instance.AnimateBeanCollecting(this);

        return base.Remove();
    }

    public override bool HasBean()
    {
        // Bean presence is read from the child object's active state, which SetBean keeps in step.
        return bean != null && bean.activeSelf;
    }

    public override void SetBean(bool value = true)
    {
        base.SetBean(value);

        bean?.SetActive(value);
    }
}
