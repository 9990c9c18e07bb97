/*
 * Chest element view that replays its lid animation on every change and, when collected toward a
 * goal, spawns a separate item that pops up and then flies to the goal. Charge 0 shows only the
 * eyes opening; any other charge chains Open, Open Idle and Close through Complete callbacks.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;

public sealed class ElementChestView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;
    [SerializeField]
    public GameObject stuffPrefab;

    public override void onChanged(ElementData elementData)
    {
        // Drops whatever a previous change left on the tracks before the new animation is set.
        skeletonGraphic.AnimationState.ClearTracks();

        if (elementData.charge == 0)
            skeletonGraphic.AnimationState.SetAnimation(0, "Open Eyes", false);
        else
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "Open", false)
                .Complete += delegate(TrackEntry a)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "Open Idle", false)
                        .Complete += delegate (TrackEntry b)
                        {
                            skeletonGraphic.AnimationState.SetAnimation(0, "Close", false);
                        };
                };
        }
            

        base.onChanged(elementData);
    }

    public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        /* create element stuff */
        var stuff = Instantiate(stuffPrefab, transform.parent);
        // The item starts at the chest's local position, then is lifted half a world unit and
        // scaled to zero so it can pop in.
        stuff.transform.localPosition = transform.localPosition;
        stuff.transform.position += new Vector3(0, 0.5F);
        stuff.transform.localScale = Vector3.zero;

        // After a 0.2 second delay the item rises 0.2 units over 0.5 seconds while scaling up over
        // 0.25 seconds; only then does its flight start and the grid learn this element's action
        // is complete.
        DOTween.Sequence().SetDelay(0.2F)
            .Append(stuff.transform.DOMoveY(stuff.transform.position.y + 0.2F, 0.5F))
            .Join(stuff.transform.DOScale(Vector3.one, 0.25F)
            .SetEase(Ease.OutBack))
            .AppendCallback(() => {
                StartCoroutine(FlyToObjectAfterBeingCollected(stuff, goalView, goalData, BezierType.QUADRATIC, 0F, () => {
                    Destroy(stuff);
                }));
                gridView.SetElementActionComplete(Token);
            });
    }
}
