// Stand-in for TextMesh Pro's text components (TMPro: TMP_Text, TextMeshProUGUI, TextMeshPro, TMP_FontAsset, TextAlignmentOptions, FontStyles), written from the project's callers.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0x0, Bold = 0x1, Italic = 0x2, Underline = 0x4, LowerCase = 0x8, UpperCase = 0x10, SmallCaps = 0x20, Strikethrough = 0x40, Superscript = 0x80, Subscript = 0x100, Highlight = 0x200 }

    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264,
        Left = 513, Center = 514, Right = 516, Justified = 520,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196,
    }

    public class TMP_FontAsset : ScriptableObject { }

    /// <summary>Text with TMP's settings. SetText formats numbers the way TMP does: {0} the value, {0:2} with two decimals.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] [TextArea(5, 10)] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected float m_fontSizeMin = 18f;
        [SerializeField] protected float m_fontSizeMax = 72f;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected bool m_enableWordWrapping = true;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value) return;
                m_text = value ?? string.Empty;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; SetAllDirty(); } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; SetVerticesDirty(); } }
        /// <summary>
        /// In TMP the setters of auto sizing, size limits, rich text, word wrapping and visible
        /// characters also mark the text for a new layout or mesh; these only store the value.
        /// </summary>
        public bool enableAutoSizing { get { return m_enableAutoSizing; } set { m_enableAutoSizing = value; } }
        public float fontSizeMin { get { return m_fontSizeMin; } set { m_fontSizeMin = value; } }
        public float fontSizeMax { get { return m_fontSizeMax; } set { m_fontSizeMax = value; } }
        public FontStyles fontStyle { get { return m_fontStyle; } set { m_fontStyle = value; SetVerticesDirty(); } }
        public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; SetVerticesDirty(); } }
        public bool richText { get { return m_isRichText; } set { m_isRichText = value; } }
        public bool enableWordWrapping { get { return m_enableWordWrapping; } set { m_enableWordWrapping = value; } }
        public int maxVisibleCharacters { get { return m_maxVisibleCharacters; } set { m_maxVisibleCharacters = value; } }

        public void SetText(string sourceText) { text = sourceText; }
        public void SetText(string sourceText, bool syncTextInputBox) { text = sourceText; }
        public void SetText(string sourceText, float arg0) { text = Format(sourceText, arg0, 0f, 0f); }
        public void SetText(string sourceText, float arg0, float arg1) { text = Format(sourceText, arg0, arg1, 0f); }
        public void SetText(string sourceText, float arg0, float arg1, float arg2) { text = Format(sourceText, arg0, arg1, arg2); }
        public void SetText(StringBuilder sourceText) { text = sourceText != null ? sourceText.ToString() : string.Empty; }

        // TMP's numeric format: {i} writes argument i rounded to a whole number, {i:d} writes it with d decimals.
        static string Format(string source, float a0, float a1, float a2)
        {
            if (source == null) return string.Empty;
            var args = new[] { a0, a1, a2 };
            var sb = new StringBuilder(source.Length + 8);
            for (int i = 0; i < source.Length; i++)
            {
                char c = source[i];
                int close = c == '{' ? source.IndexOf('}', i + 1) : -1;
                if (close < 0) { sb.Append(c); continue; }
                string spec = source.Substring(i + 1, close - i - 1);
                string[] parts = spec.Split(':');
                int index, decimals = -1;
                if (!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out index) || index < 0 || index > 2
                    || (parts.Length > 1 && !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out decimals)))
                {
                    sb.Append(c);
                    continue;
                }
                float v = args[index];
                if (decimals >= 0) sb.Append(v.ToString("F" + decimals, CultureInfo.InvariantCulture));
                else sb.Append(Math.Round((double)v, MidpointRounding.AwayFromZero).ToString("F0", CultureInfo.InvariantCulture));
                i = close;
            }
            return sb.ToString();
        }

        public virtual void ForceMeshUpdate() { Rebuild(); }
    }

    /// <summary>TMP text drawn on a canvas.</summary>
    [DisallowMultipleComponent]
    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>TMP text drawn in the world by a mesh renderer.</summary>
    [DisallowMultipleComponent]
    public class TextMeshPro : TMP_Text
    {
        [SerializeField] int m_sortingOrder;
        /// <summary>
        /// In TMP this property reads and writes the sorting order of the text's mesh renderer;
        /// here it is only a stored field and no renderer sees it.
        /// </summary>
        public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }
    }
}
