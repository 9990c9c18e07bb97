// Stand-in for Spine's Unity runtime (namespace Spine.Unity): SkeletonGraphic (a UI graphic that draws nothing; it starts with the starting animation its prefab names) and SkeletonDataAsset. The graphic's Update advances its AnimationState by Time.deltaTime * timeScale.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
	public class MeshGenerator { }

	public class SkeletonDataAsset : ScriptableObject
	{
		SkeletonData data;
		public SkeletonData GetSkeletonData(bool quiet) => data ??= new SkeletonData();
	}

	public class SkeletonGraphic : MaskableGraphic
	{
		public float timeScale = 1f;
		// The animation that the prefab names to play on track 0 from the start (played once).
		public string startingAnimation;

		// Not serialized: a copy made by Instantiate builds its own skeleton and state.
		SkeletonDataAsset dataAsset;
		Skeleton skeleton;
		AnimationState state;

		public SkeletonDataAsset SkeletonDataAsset => dataAsset ? dataAsset : (dataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>());
		public SkeletonData SkeletonData => SkeletonDataAsset.GetSkeletonData(true);
		public Skeleton Skeleton => skeleton ??= new Skeleton();
		public AnimationState AnimationState => state ??= Starting(new AnimationState(SkeletonData));

		AnimationState Starting(AnimationState s)
		{
			if (!string.IsNullOrEmpty(startingAnimation)) s.SetAnimation(0, startingAnimation, false);
			return s;
		}

		public void Update()
		{
			state?.Update(Time.deltaTime * timeScale);
		}
	}
}
