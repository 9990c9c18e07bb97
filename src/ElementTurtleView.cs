/*
 * Plays idle behaviour for a turtle with Spine: after each random wait it either blinks or hides
 * and later pops out, then chooses again, forever. The loop starts in Start and is chained through
 * Invoke calls by method name.
 */
using Spine.Unity;
using UnityEngine;

public sealed class ElementTurtleView : ElementViewAbstract {
    enum SpineAnimation {
        IDLE,
        BLINK,
        GO_IN,
        POP_OUT
    }

    [SerializeField] SkeletonGraphic skeletonGraphic;

    protected override void Start() {
        base.Start();
        DecideAndPlayNextAnimation();

    }
    /// <summary>
    /// There is an even chance of blink or hide. Random.Range(0, 50) on ints gives 0 to 49, so the
    /// delay is 7.0 to 11.9 s.
    /// </summary>
    void DecideAndPlayNextAnimation() {

        if (Random.Range(0, 100) < 50) {
            Invoke("Blink", 7f + (float)Random.Range(0, 50) / 10);
        } else {
            Invoke("Hide", 7f + (float)Random.Range(0, 50) / 10);
        }
    }

    void Blink() {
        PlayAnimation(SpineAnimation.BLINK);
        DecideAndPlayNextAnimation();
    }

    /// <summary>
    /// The turtle stays hidden for another 7.0 to 11.9 s, and only ReverseHide continues the loop.
    /// </summary>
    void Hide() {
        PlayAnimation(SpineAnimation.GO_IN);
        Invoke("ReverseHide", 7f + (float)Random.Range(0, 50) / 10);
    }

    void ReverseHide() {
        PlayAnimation(SpineAnimation.POP_OUT);
        DecideAndPlayNextAnimation();
    }

    /// <summary>
    /// The animation plays once without looping on track 0, and nothing happens without a skeleton.
    /// </summary>
    void PlayAnimation(SpineAnimation sAnim) {
        if (skeletonGraphic != null) {
            skeletonGraphic.AnimationState.SetAnimation(0, GetAnimationName(sAnim), false);
        }
    }

    /// <summary>
    /// A value with no name returns an empty string.
    /// </summary>
    string GetAnimationName(SpineAnimation sAnim) {

        if (sAnim == SpineAnimation.BLINK){return "Out Blink";}
        else if (sAnim == SpineAnimation.GO_IN) { return "Go In"; }
        else if (sAnim == SpineAnimation.POP_OUT) { return "Pop Out"; }
        else if (sAnim == SpineAnimation.IDLE) { return "Out Idle"; }

        return "";
    }

    /// <summary>
    /// This finds the clip whose name matches the one for sAnim and returns its duration. It
    /// returns 0 when there is no skeleton or no clip matches.
    /// </summary>
    float GetAnimationLength(SpineAnimation sAnim) {

        float fAnimationLength = 0.0f;

        if (skeletonGraphic != null) {
            Spine.Animation[] anims = skeletonGraphic.SkeletonDataAsset.GetSkeletonData(true).animations.Items;

            for (int i = 0; i < anims.Length; ++i) {
                if (anims[i].Name == GetAnimationName(sAnim)) {
                    fAnimationLength = anims[i].Duration;
                    break;
                }
            }
        }

        return fAnimationLength;
    }
}
