/*
 * Drum element view whose collection spawns a random note that pops up and flies to the goal while
 * the drum plays a collect animation. onChanged is overridden empty, so changes neither animate
 * nor reach the base handling.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;
using strange.extensions.context.api;

public sealed class ElementDrumView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;
    [SerializeField]
    private Sprite[] sprNotes;
    
    [Inject]
    public ElementSpriteProvider elementSpriteProvider { get; set; }

    public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        skeletonGraphic.AnimationState.SetAnimation(0, "collect_for_test", false);

        // The note prefab is loaded from Resources at prefab/drum-note on every collection.
        var gNotePrefab = Resources.Load<GameObject>(System.IO.Path.Combine("prefab", "drum-note"));
        var gNote = Instantiate(gNotePrefab, transform.parent);
        gNote.transform.localPosition = transform.localPosition;
        gNote.transform.position += new Vector3(0, 0.5F);
        // Random.Range with int bounds excludes the upper bound, so any index from 0 to Length - 1
        // can be picked.
        gNote.GetComponent<Image>().sprite = sprNotes[UnityEngine.Random.Range(0, sprNotes.Length)];
        gNote.transform.localScale = Vector3.zero;

        DOTween.Sequence()
            .Append(gNote.transform.DOMoveY(gNote.transform.position.y + 0.5F, 0.5F))
            .Join(gNote.transform.DOScale(Vector3.one, 0.25F)
            .SetEase(Ease.OutBack))
            .AppendCallback(() => {
                // The note waits 0.65 seconds here before flying, a delay the chest and plate pass
                // as 0.
                StartCoroutine(FlyToObjectAfterBeingCollected(gNote, goalView, goalData, BezierType.QUADRATIC, 0.65F, () => {
                    Destroy(gNote);
                }));
                gridView.SetElementActionComplete(Token); });
    }

    public override void onChanged(ElementData elementData)
    {
    }
}
