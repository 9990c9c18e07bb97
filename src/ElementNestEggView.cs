/*
 * Adds nothing to the base element view; all behavior is inherited.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Spine.Unity;

public sealed class ElementNestEggView : ElementViewAbstract {

}
