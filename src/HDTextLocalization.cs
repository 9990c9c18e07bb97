/*
 * Localizes a TextMeshPro label. The text written in the editor is taken as the lookup key on
 * first use, and Start replaces it with the translation from HDLocalization. SetText gives the
 * label new text that is translated at once and then kept as a literal. For the "cn" locale, it
 * swaps in a Chinese font, a matching material and adjusted line spacing; for other locales it
 * restores the original font, material and line spacing.
 */
using UnityEngine;
using System.IO;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))] // only tmpro text locals...
[DisallowMultipleComponent]
public class HDTextLocalization : MonoBehaviour
{
    private TextMeshProUGUI textBox;
    private string originalKey = ""; // string key or MSGID (from const database)
    private bool originalKeyIsMsgId = true;
    private TMP_FontAsset originalFont;
    private Material originalFontMaterial;
    private float originalLineSpacing;
    private string locale;

    private const string CHINESE_FONT = "NotoSansSC-Bold SDF"; // TMPro font asset resource
    private static TMP_FontAsset chineseFont;

    protected void Awake() { Init(); }

    private bool Init()
    {
        // The original key, font, material and line spacing are captured only once, so later font
        // swaps never overwrite the values restored for other locales.
        if(textBox == null) // init textbox from current canvas object
        {
            textBox = GetComponent<TextMeshProUGUI>();
            originalKey = textBox.text;
            originalKeyIsMsgId = true;
            originalFont = textBox.font;
            originalFontMaterial = textBox.fontMaterial;
            originalLineSpacing = textBox.lineSpacing;
        }
        return textBox != null;
    }

    protected void Start() { UpdateTranslation(); }

    public void UpdateTranslation()
    {
        if (Init()) {
            ValidateFont();
            // For a key, the label shows the translation from the MAIN domain. After SetText,
            // originalKey holds already translated text and is shown as it is.
            textBox.text = originalKeyIsMsgId ? HDLocalization.GetString(originalKey, HDLocalization.Domain.MAIN) : originalKey;
        }
    }

    public void SetText(string value, params object[] args)
    {
        if (Init())
        {
            originalKeyIsMsgId = false;
            // value is translated first and then formatted with args, so the translated string
            // must contain the matching {0}, {1} placeholders.
            originalKey = string.Format(HDLocalization.GetString(value, HDLocalization.Domain.MAIN),args);
            UpdateTranslation();
        }
    }

    public void SetText(string value, HDLocalization.Domain domain = HDLocalization.Domain.MAIN)
    {
        if (Init())
        {
            originalKeyIsMsgId = false;
            originalKey = HDLocalization.GetString(value, domain);
            UpdateTranslation();
        }
    }

    /// <summary>
    /// The font is loaded from Resources only once and shared by every label through the static
    /// field.
    /// </summary>
    private static TMP_FontAsset GetChineseFont() {
        if (chineseFont == null) {
            chineseFont = Resources.Load<TMP_FontAsset>(Path.Combine("Fonts", CHINESE_FONT));  // from Assets/Resources
        }
        return chineseFont;
    }

    private void ValidateFont() {
        string locale = HDLocalization.GetCurrentLocale();
        // An empty locale is skipped. The same locale is skipped too, so fonts are swapped only
        // when the locale changes.
        if (string.IsNullOrEmpty(locale) || this.locale == locale) {
            return; // Skip run once per locale
        }
        this.locale = locale;

        if (locale == "cn" && GetChineseFont() != null) {
            textBox.font = GetChineseFont(); // with asset of chinese font
            textBox.fontStyle = FontStyles.Normal; // bold italic lightshadow etc not works on chinese 

            // The Chinese material name comes from the original material name with the original
            // font name taken out. For example, with font "Roboto SDF" and material "Roboto SDF
            // Outline (Instance)", what remains after removing the " (Instance)" suffix is "
            // Outline", giving CHINESE_FONT + " Outline". If the material name does not contain
            // the font name, the current material stays.
            int index = originalFontMaterial.name.IndexOf(originalFont.name);
            if (index >= 0) {
                string materialName = originalFontMaterial.name.Remove(index, originalFont.name.Length);
                materialName = materialName.Replace(" (Instance)", "");
                materialName = CHINESE_FONT + materialName;
                if (!string.IsNullOrEmpty(materialName)) {
                    Material material = Resources.Load<Material>(Path.Combine("Fonts", materialName)); // from Assets/Resources
                    if (material != null) {
                        textBox.fontSharedMaterial = material;
                    }
                }
            }
            // Only negative spacing is rescaled, by the ratio of line heights. For example, -10
            // with Chinese and original line heights of 60 and 50 becomes -12. Zero or positive
            // spacing is kept.
            textBox.lineSpacing = originalLineSpacing < 0 ? originalLineSpacing * chineseFont.fontInfo.LineHeight / originalFont.fontInfo.LineHeight : originalLineSpacing;

        } else {
            textBox.font = originalFont;
            textBox.fontMaterial = originalFontMaterial;
            textBox.lineSpacing = originalLineSpacing;
        }
    }
}
