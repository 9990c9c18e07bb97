/*
 * Unity-side Spine contracts: skeleton and animation-state accessors, bone-update events, and the
 * buffers passed to mesh generator callbacks.
 */
namespace Spine.Unity {
  public interface IAnimationStateComponent {
    AnimationState AnimationState { get; }
  }

  public interface ISkeletonAnimation {
    event UpdateBonesDelegate UpdateLocal;
    event UpdateBonesDelegate UpdateWorld;
    event UpdateBonesDelegate UpdateComplete;
    void LateUpdate();
    Skeleton Skeleton { get; }
  }

  public interface ISkeletonComponent {
    SkeletonDataAsset SkeletonDataAsset { get; }
    Skeleton Skeleton { get; }
  }

  public struct MeshGeneratorBuffers {
    public int vertexCount;
    public UnityEngine.Vector3[] vertexBuffer;
    public UnityEngine.Vector2[] uvBuffer;
    public UnityEngine.Color32[] colorBuffer;
    public MeshGenerator meshGenerator;
  }

  /// <summary>
  /// Buffers arrive by value, so changing vertexCount there is lost, but writes into the arrays
  /// reach the shared arrays.
  /// </summary>
  public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);

  public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);
}
