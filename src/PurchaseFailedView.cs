/*
 * Adds nothing to PopupView; showing, layout and closing all come from it.
 */
using UnityEngine;

public class PurchaseFailedView : PopupView
{
}
