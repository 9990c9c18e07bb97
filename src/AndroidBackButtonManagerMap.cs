/*
 * Handles Escape (the Android back key) in the "room" scene. While the injected popup stack is
 * non-empty, the press runs the dismiss command with false; when the stack is empty, the
 * application quits.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using strange.extensions.mediation.impl;

public class AndroidBackButtonManagerMap : View
{
    [Inject]
    public Stack<PopupView> popups { get; set; }
    
    [Inject]
    public PopupDismissCommand popupDismissCommand { get; set; }
    
	private void Update() {
        if ( Input.GetKeyDown (KeyCode.Escape)) {
            // In any other scene, this component lets the press pass without acting.
            if ( SceneManager.GetActiveScene().name == "room" ) {
                if ( popups.Count > 0) {
                    popupDismissCommand.Execute(false);
                } else {
                    Application.Quit();
                }
            }
        }
	}
}
