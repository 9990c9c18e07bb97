/*
 * Each press of Escape (the Android back key) runs the injected dismiss command with false, but
 * only while the "match-game" scene is active and the injected popup stack holds at least one
 * popup. Otherwise the press is ignored.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using strange.extensions.mediation.impl;

public class AndroidBackButtonManagerGame : View
{
    [Inject]
    public Stack<PopupView> popups { get; set; }
    
    [Inject]
    public PopupDismissCommand popupDismissCommand { get; set; }

	private void Update() {
        if (Input.GetKeyDown (KeyCode.Escape)) {
            if ( SceneManager.GetActiveScene().name == "match-game" && popups.Count > 0 ) {
                popupDismissCommand.Execute(false);
            }
        }
	}
}
