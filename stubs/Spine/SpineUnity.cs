// Stand-in for Spine's Unity runtime (namespace Spine.Unity): SkeletonGraphic (a UI graphic that draws nothing) and SkeletonDataAsset. The graphic's Update advances its AnimationState by Time.deltaTime * timeScale.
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

		// Not serialized: a copy made by Instantiate builds its own skeleton and state.
		SkeletonDataAsset dataAsset;
		Skeleton skeleton;
		AnimationState state;

		public SkeletonDataAsset SkeletonDataAsset => dataAsset ? dataAsset : (dataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>());
		public SkeletonData SkeletonData => SkeletonDataAsset.GetSkeletonData(true);
		public Skeleton Skeleton => skeleton ??= new Skeleton();
		public AnimationState AnimationState => state ??= new AnimationState(SkeletonData);

		public void Update()
		{
			state?.Update(Time.deltaTime * timeScale);
		}
	}
}
