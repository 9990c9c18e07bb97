// Stand-in for the Unity engine (UnityEngine): Camera, Canvas, Material, Light, renderers, RenderTexture; nothing is drawn, the values are held. Camera maths is that of an unrotated orthographic camera.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		private RenderTexture target;
		public RenderTexture targetTexture { get { return target; } set { target = value; } }

		// The scene's camera tagged MainCamera; a scene always has one, so one is made when none is there.
		public static Camera main
		{
			get
			{
				foreach (var c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				var go = new GameObject("Main Camera");
				go.tag = "MainCamera";
				return go.AddComponent<Camera>();
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x / Screen.width * 2f - 1f) * w, p.y + (position.y / Screen.height * 2f - 1f) * h, p.z + position.z);
		}

		public void Render() { }
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }
		public bool overrideSorting { get; set; }
		public float planeDistance { get; set; } = 100f;
		private Camera camera;
		public Camera worldCamera { get { return camera; } set { camera = value; } }
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
	}

	public class Material : Object
	{
	}

	public class Light : Behaviour
	{
	}

	public class Renderer : Component
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class TrailRenderer : Renderer
	{
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}
}
