// Stand-in for the Unity engine (UnityEngine.UI): Graphic, Image and RawImage; nothing is drawn, the values are held.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_RaycastTarget = true;
		[SerializeField] private Material m_Material;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		private Sprite m_OverrideSprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Sprite overrideSprite { get { return m_OverrideSprite ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
		/// <summary>
		/// The value is held unclamped here, whereas Unity clamps fillAmount to the range 0 to 1.
		/// </summary>
		public float fillAmount { get; set; } = 1f;
		public int fillOrigin { get; set; }
		public float alphaHitTestMinimumThreshold { get; set; }

		// The size the sprite would have on screen at one canvas pixel per sprite pixel.
		public void SetNativeSize()
		{
			Sprite s = overrideSprite;
			if (s != null && rectTransform != null)
				rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] private Texture m_Texture;
		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
	}
}
