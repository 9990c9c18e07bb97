using System;
using strange.extensions.injector.api;
using UnityEngine;

/// <summary>
///  Mechanica Torch
///
///  Clears all torches once every torch on the board is burning.
/// </summary>
/// <see cref="MechanicAbstract"/>
public sealed class MechanicTorch : MechanicElementAbstract
{
 bool torchClearingIsEnabled;

 #region constructors and lifecycle

 /// <summary>
 /// Creates a instance of MechanicTorch
 /// </summary>
 public MechanicTorch () : base(ElementType.TORCH) {
 }

 /// <summary>
 /// Release Mechanic state from retain state instructed by grid
 /// </summary>
 protected override void onRelease ()
 {
  base.onRelease();

  // Clearing is enabled only while every torch is burning. It stays enabled until the next release
  // recomputes it. A torch's clear can complete at once and take it out of Elements: a copy is walked.
  torchClearingIsEnabled = CheckAllTorchesAreBurning();
  if (torchClearingIsEnabled)
  {
   new ElementList(Elements).ForEach(e => {
    e.clear(true);
   });
  }
 }

 /// <summary>
 /// Checks if all torches are burning (fully filled)
 /// </summary>
 private bool CheckAllTorchesAreBurning()
 {
  // With no torches, 0 == 0, so this returns true. The foreach cast throws if Elements holds a
  // non-torch.
  int torchesBurning = 0;

  // each torch instance in this mechanicum, is on the board and burns
  foreach (ElementTorch torch in Elements)
  {
   if (torch != null && grid.ContainsElement(torch) && torch.GetCharge() == 0)
   {
    torchesBurning++;
   }
  }

  return (torchesBurning == Elements.Count);
 }

 /// <summary>
 /// Torches cannot be cleared until a release has found all of them burning.
 /// </summary>
 public override bool canClear (IElement element)
 {
   return torchClearingIsEnabled && base.canClear(element);
 }

 #endregion constructors and lifecycle
}
