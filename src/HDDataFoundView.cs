/*
 * A popup that passes cancel straight to PopupView.
 */
using UnityEngine;
using TMPro;

public class HDDataFoundView : PopupView {

    public override void OnCancel() {
        base.OnCancel();
    }

    public void OnLoadPressed() {
    }

}
