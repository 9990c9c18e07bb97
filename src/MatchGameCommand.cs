/*
 * Base for the match commands. It supplies injected view, grid, player and context view, and runs
 * coroutines on the MatchGameRoot component found on the context view.
 */
using UnityEngine;
using strange.extensions.command.impl;

public abstract class MatchGameCommand
{
	private MatchGameRoot root;

	[Inject] public ViewInterface viewInterface { get; set; }
	[Inject] public Grid grid { get; set; }
	[Inject] public Player player { get; set; }
	[Inject( strange.extensions.context.api.ContextKeys.CONTEXT_VIEW )] public GameObject contextView { get; set; }//for locating mono behaviours (e.g. for coroutines)

	[PostConstruct]
	public virtual void OnPostConstruct() { root = contextView.GetComponent<MatchGameRoot>(); }

	protected Coroutine StartCoroutine(System.Collections.IEnumerator routine)
    {
		// With no root, the routine is never started and null is returned.
		return root == null ? null : root.StartCoroutine( routine );
    }

	protected void StopCoroutine(Coroutine coroutine)
    {
		if( root != null && coroutine != null )
			root.StopCoroutine( coroutine );
	}

	/// <summary>
	/// The default does nothing, so subclasses override it to act.
	/// </summary>
	public virtual void Execute() {}
}
