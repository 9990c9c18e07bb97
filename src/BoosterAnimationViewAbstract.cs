/*
 * Shows a Spine booster animation over the grid when the shared HandBoosterSubject enters with
 * this view's booster type. Start attaches the view as an observer. Update turns the subject's
 * target cell into a grid-local position for OnEnter. Subclasses call OnExit to move the subject
 * to EXIT and OnComplete to hide the skeleton.
 */
using Spine.Unity;
using UnityEngine;
using strange.extensions.mediation.impl;

public abstract class BoosterAnimationViewAbstract : View, ObserverInterface
{
	[SerializeField]
	protected SkeletonGraphic skeletonGraphic;

	[SerializeField]
	protected AudioSource audioSource;

	[Inject]
	public HandBoosterSubject handBoosterSubject { get; set; }

	protected BoosterType boosterType;

	private GridView gridView;

	public BoosterAnimationViewAbstract(BoosterType boosterType)
	{
		this.boosterType = boosterType;
	}

	protected override void Start()
	{
		base.Start ();

		this.gridView = GameObject.FindObjectOfType<GridView>();
		this.handBoosterSubject.Attach(this);

		skeletonGraphic?.gameObject.SetActive (false);
	}

	protected override void OnDestroy()
	{
		this.handBoosterSubject.Detach (this);

		base.OnDestroy ();
	}


	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		if (theChangedSubject == handBoosterSubject
			&& this.handBoosterSubject.GetState() == HandBoosterSubject.State.ENTER
			&& this.handBoosterSubject.GetBoosterType() == this.boosterType)
		{
			var localPosition = this.gridView.convertToLocalPosition (this.handBoosterSubject.GetTargetCell());
			// Scales the position by the grid's x scale divided by 1.05: a grid at scale 1.05
			// leaves it unchanged, and one at 0.84 shrinks it to 0.8 of its value.
			localPosition *= this.gridView.transform.localScale.x / 1.05f;
			
			this.OnEnter(localPosition);
		}
	}


	protected virtual void OnEnter(Vector3 localPosition)
	{
		skeletonGraphic?.gameObject.SetActive (true);
	}

	protected virtual void OnExit()
	{
		this.handBoosterSubject.SetState (HandBoosterSubject.State.EXIT);
	}

	protected virtual void OnComplete()
	{
		skeletonGraphic?.gameObject.SetActive (false);
	}
}
