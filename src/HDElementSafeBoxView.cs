/*
 * Safe box element whose Spine animation follows its charge: at zero it opens the door and loops
 * the opened idle. Otherwise it plays the empty box and door closing animations. When custom also
 * carries an ElementData and a valid GoalData, it spawns a ring view at LaunchPad and throws it
 * into the goal. Base change handling always runs last.
 */
using DG.Tweening;
using Spine.Unity;
using strange.extensions.mediation.impl;
using UnityEngine;

public sealed class HDElementSafeBoxView : ElementViewAbstract
{
    [SerializeField] private SkeletonGraphic skeleton;
    [SerializeField] private Transform LaunchPad;

    public override void onChanged(ElementData elementData)
    {
        if (elementData.charge == 0)
        {
            skeleton?.AnimationState.SetAnimation(0, "dooropen", false);
            skeleton?.AnimationState.AddAnimation(0, "opened-idle", true, 0f);
        }
        else
        {
            skeleton?.AnimationState.SetAnimation(0, "empty-openbox", false);
            skeleton?.AnimationState.AddAnimation(0, "doorclose-withoutring", false, 0.5f);
            skeleton?.AnimationState.AddAnimation(0, "closed-idle", false, 0f);

            var custom = elementData.custom as object[];
            if (custom != null && custom.Length == 2)
            {
                // custom[0] must hold an ElementData, since it is cast directly rather than
                // pattern-checked like custom[1].
                var viewData = (ElementData) custom[0];
                if (custom[1] is GoalData goalData && goalData.token.isValid() && viewData.token.isValid())
                {
                    var ring = gridView.GetElementInstance(viewData.type, LaunchPad);
                    if (ring)
                    {
                        ring.init(viewData);
                        ring.transform.localPosition = Vector3.zero;
                        // The ring is reset to zero offset and unit scale under the launch pad, so
                        // its flight starts from there.
                        ring.transform.localScale = Vector3.one;
                        gridView.ThrowElementIntoGoal(ring, goalData);
                    }
                }
            }
        }
        
        base.onChanged(elementData);
    }
}
