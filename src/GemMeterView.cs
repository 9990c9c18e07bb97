/*
 * Shows the player's gem count and animates it when the count goes up. The view registers as an
 * observer of PlayerGems in Start and unregisters in OnDestroy. Each notification passes the new
 * and previous amounts to UpdateGemAmount. A decrease, or no change, is written at once. An
 * increase is only stored, and the count-up runs later, when ExecutePendingAnimationIfAny is
 * called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.iOS;
using TMPro;
using DG.Tweening;
using strange.extensions.mediation.impl;

public class GemMeterView : View, ObserverInterface {
	[SerializeField] private GameObject gIcon;
	[SerializeField] private GameObject gMeter;
	[SerializeField] private TextMeshProUGUI txtGemAmount;

	private bool animationPending;
	/// <summary>
	/// -1 marks "no stored animation". Both fields are reset to -1 after a count-up, as long as no
	/// newer increase arrived while it ran.
	/// </summary>
	private int amount = -1;
	private int prevAmount = -1;

	[Inject] public PlayerGems playerGems { get; set; }

	public void UpdateGemAmount(int newAmount, int previousAmount ) {
		if (newAmount > previousAmount) {
			amount = newAmount;
			prevAmount = previousAmount;
			animationPending = true;
		} else {
			txtGemAmount.text = newAmount.ToString();
		}
	}

    /// <summary>
    /// Counts up evenly over 2 seconds and snaps to the final value at the end. For example, going
    /// from 100 to 150 gives a delta of 50, so each frame adds 50 × deltaTime / 2 and the label
    /// shows the rounded running total.
    /// </summary>
    public IEnumerator AnimateGemAmount(int amount, int prevAmount) {
        float totalTime = 2f;
        float startedTime = Time.time;
        float currentAmount = prevAmount;
        float delta = amount - (float) prevAmount;

        do {
            yield return new WaitForEndOfFrame();
            if ( Time.time - startedTime >= totalTime ) {
                currentAmount = amount;
            } else {
                currentAmount += delta * Time.deltaTime / totalTime;
            }
            txtGemAmount.text = Mathf.Round(currentAmount).ToString();
        } while (Time.time - startedTime < totalTime);

        if (!animationPending) {
            this.amount = -1;
            this.prevAmount = -1;
        }
    }

    public void ExecutePendingAnimationIfAny() {
		// The flag is cleared before the coroutine starts, so a later increase during the
		// animation sets it again and keeps the stored amounts.
		if (animationPending) {
			animationPending = false;
			StartCoroutine(AnimateGemAmount(amount, prevAmount));
		}
	}

    protected override void Start() {
        base.Start();
		playerGems.Attach(this);
    }

    protected override void OnDestroy() {
		playerGems.Detach(this);
		base.OnDestroy();
	}

	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject) {
		if (theChangedSubject == playerGems) {
			UpdateGemAmount(playerGems.GetAmount(), playerGems.GetPreviousAmount());
		}
	}

	public void SetVisible(bool visible=true) {
		gIcon.SetActive(visible);
		gMeter.SetActive(visible);
        if (visible) {
            // Moving to the last sibling draws the meter on top of the other children of its
            // parent.
            transform.SetAsLastSibling();
        }
	}

}
