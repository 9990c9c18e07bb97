/*
 * Shows the countdown to the next restored life. The view observes PlayerLifeTimer. When the timer
 * reports START with fewer than HDConst.LIFE_MAXIMUM lives, it runs a one-second ticking coroutine
 * on the context view that shows the remaining time as mm:ss. When the time runs out, it clears
 * the text and stops the timer; when lives reach the maximum, it ends or skips the countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using strange;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.mediation.impl;

public sealed class LifeMeterView : View, ObserverInterface {
    [Inject(ContextKeys.CONTEXT_VIEW)] public GameObject contextViewGameObject { get; set; }
    [Inject] public PlayerLifeTimer playerLifeTimer { get; set; }
    [Inject] public PlayerLife playerLife { get; set; }
    private ContextView contextView;
    [SerializeField] private TextMeshProUGUI txtTime;
    private bool unlimitedMode;

    void SetTimeText(string str=null)
    {
        txtTime.text = str;

    }
    protected override void Start() {
        // The coroutine runs on the context view's MonoBehaviour, so StopTicking must also stop it
        // through contextView.
        contextView = contextViewGameObject.GetComponent<ContextView>();
		playerLifeTimer.Attach(this);
        base.Start();
        SetTimeText(null);
    }

    protected override void OnDestroy() {
        playerLifeTimer.Detach(this);
        base.OnDestroy();
    }

    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject) {
        if (theChangedSubject == playerLifeTimer) {
            PlayerLifeTimer.State state = playerLifeTimer.GetState();
            if (state == PlayerLifeTimer.State.START) {
                StartTicking(playerLifeTimer.GetLife(),playerLifeTimer.GetTime());
            }
        } else if (theChangedSubject == playerLife) {
            Debug.Log("@@@> theChangedSubject == playerLife Update()");
            UpdateLife(playerLife.GetCount());
        }
    }

	private void UpdateLife(int lifeCount) {
    	if (!unlimitedMode && lifeCount >= HDConst.LIFE_MAXIMUM) {
    		StopTicking();
    	}
	}

	private Coroutine tickingCoroutine;
	
	private bool isTimerEnd = false;

	private void StopTicking() {
		if (tickingCoroutine != null) {
            contextView.StopCoroutine(tickingCoroutine);
	        SetTimeText("");
            tickingCoroutine = null;
            isTimerEnd = false;
		}
	}

	private void StartTicking(int life, System.DateTime started) {
	  // At full lives, any running countdown is not stopped here. The flag makes it break on its
	  // next tick without calling playerLifeTimer.Stop.
	  if (life >= HDConst.LIFE_MAXIMUM) {
          isTimerEnd = true;
          return;
      }  
         
	  

		StopTicking();

        if (life >= HDConst.LIFE_MAXIMUM) {
            SetTimeText(""); // clear text explicitly if... player is already has 5 lives when call this
            return;
        } else {
            isTimerEnd = false;
            tickingCoroutine = contextView.StartCoroutine(CoroutineTicking(HDConst.LIFE_RESTORE_TIME, started));
        }        
	}

    private IEnumerator CoroutineTicking(int duration, System.DateTime started) { 
        Debug.Log("@@@> CoroutineTicking()");
        double remaining = 0;
        // The +1 keeps the display at 00:00 for one extra tick. For example, with a duration of
        // 1800 and 65 seconds elapsed, remaining is 1736 and shows 28:56. The loop exits once
        // remaining drops below zero.
        while ((remaining = duration - (System.DateTime.Now - started).TotalSeconds + 1) >= 0) {
            SetTimeText($"{((int)remaining / 60):D2}:{((int)remaining % 60):D2}");

            if (isTimerEnd)
            {
                break;
            }
            yield return new WaitForSeconds(1);

        }
        Debug.Log("@@@> CoroutineTicking() End ");
        SetTimeText("" );
        tickingCoroutine = null;
        // playerLifeTimer.Stop is called only when the countdown actually ran out, not when it was
        // ended because lives were full.
        if ( isTimerEnd == false )
            playerLifeTimer.Stop();
    }





}
