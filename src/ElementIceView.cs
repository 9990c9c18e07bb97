/*
 * Spawns a snow-burst effect beside the ice element, under the same parent and at the same local
 * position, then runs the inherited retain-view destruction.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.IO;

public sealed class ElementIceView : ElementRetainAbstractView {

    public override void startDestroying() {
        var snowDestroyFX = GameObject.Instantiate(Resources.Load<GameObject>(Path.Combine("prefab","snow-destroy")),this.transform.parent);
        snowDestroyFX.transform.localPosition = this.transform.localPosition;
        base.startDestroying();
    }
    
}
