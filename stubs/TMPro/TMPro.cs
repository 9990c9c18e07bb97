// Stand-in for TextMesh Pro (TMPro): text components that hold their text, font, material and sizes; nothing is drawn.
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum FontStyles { Normal = 0 }

	public class FaceInfo
	{
		public float LineHeight = 1f;
	}

	public class TMP_FontAsset : ScriptableObject
	{
		public FaceInfo fontInfo = new FaceInfo();
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] private string m_text = "";
		private TMP_FontAsset m_fontAsset;
		private Material m_sharedMaterial;

		public virtual string text { get { return m_text; } set { m_text = value; } }
		public float fontSize { get; set; } = 36f;
		public FontStyles fontStyle { get; set; }
		public float lineSpacing { get; set; }

		// Like a text made in the editor, it starts with the default font and that font's material.
		public TMP_FontAsset font
		{
			get { return m_fontAsset ? m_fontAsset : (m_fontAsset = NewFont()); }
			set { m_fontAsset = value; }
		}
		public Material fontSharedMaterial
		{
			get { return m_sharedMaterial ? m_sharedMaterial : (m_sharedMaterial = new Material { name = font.name + " Material" }); }
			set { m_sharedMaterial = value; }
		}
		private static TMP_FontAsset NewFont()
		{
			var f = ScriptableObject.CreateInstance<TMP_FontAsset>();
			f.name = "LiberationSans SDF";
			return f;
		}
		public Material fontMaterial { get { return fontSharedMaterial; } set { fontSharedMaterial = value; } }

		public void SetText(string sourceText) { text = sourceText; }

		// TMP's numeric form: {0} or {0:N}, N being the number of decimals (none when absent).
		public void SetText(string sourceText, float arg0)
		{
			text = Regex.Replace(sourceText ?? "", @"\{0(?::(\d+))?\}", m =>
				arg0.ToString("F" + (m.Groups[1].Success ? m.Groups[1].Value : "0"), CultureInfo.InvariantCulture));
		}
	}

	public class TextMeshProUGUI : TMP_Text { }
}
