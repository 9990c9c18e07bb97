/*
 * Shows a looping hint on a group of grid elements after 7 seconds without a new run. Each Run
 * stops any pending coroutine and any playing tween first, so at most one hint is pending or
 * playing at a time. The coroutine runs on the GridView, which owns its lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public sealed class ElementSwapHint {
    private GridView gridView;
    private List<Token> elementGroup;
    private UnityEngine.Coroutine coroutine;
    private Sequence hintTween;

    public ElementSwapHint(GridView gridView) {
        this.gridView = gridView;
        elementGroup = new List<Token>(5);
        coroutine = null;
    }

    /// <summary>
    /// Replaces the remembered group, so a later Run() with no argument replays this same group.
    /// </summary>
    public void Run(IEnumerable<Token> collection) {
        elementGroup.Clear();
        elementGroup.AddRange(collection);
        Run();
    }

    public void Run() {
        Stop();
        if (elementGroup.Count > 0 && gridView != null) {
            // An empty group or a null grid view leaves nothing pending after the Stop above.
            coroutine = gridView.StartCoroutine(CoroutineRunning());
        }
    }

    private IEnumerator CoroutineRunning() {
        yield return new UnityEngine.WaitForSeconds(7f);
        hintTween = DOTween.Sequence();
        // Each element view adds its own part to the shared sequence, and tokens with no view are
        // skipped.
        foreach (var token in elementGroup) {
            var ev = gridView.GetElementView(token);
            if (ev != null) {
                ev.CreateHintTween(hintTween);
            }
        }

        // The sequence repeats forever, with a 4 s pause at the end of each cycle, until Stop
        // kills it; OnKill then clears the field.
        hintTween
            .SetLoops(-1)
            .AppendInterval(4f)
            .OnKill(() => {
                hintTween = null;
            }).Play();
    }

    public void Stop() {
        if (coroutine != null && gridView != null) {
            gridView.StopCoroutine(coroutine);
            coroutine = null;
        }

        if (hintTween != null) {
            // The sequence is rewound to its start before it is killed, so the hinted elements are
            // left in their starting state.
            hintTween.Rewind(true);
            hintTween.Kill(true);
        }
    }
}
