// Stand-in for TextMesh Pro: TMP_Text, TextMeshProUGUI, TextMeshPro, their enums, assets and the text info.
// Nothing is drawn. A simple layout fills textInfo: each glyph is half the font size wide, each line one font size
// (plus lineSpacing) high, wrapped at spaces to the rect when word wrapping is on; rich-text tags are dropped and
// <link="id">…</link> spans become linkInfo.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }

    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, TopFlush = 272, TopGeoAligned = 288,
        Left = 513, Center = 514, Right = 516, Justified = 520, Flush = 528, CenterGeoAligned = 544,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032, BottomFlush = 1040, BottomGeoAligned = 1056,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052, BaselineJustified = 2056, BaselineFlush = 2064, BaselineGeoAligned = 2080,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, MidlineJustified = 4104, MidlineFlush = 4112, MidlineGeoAligned = 4128,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196, CaplineJustified = 8200, CaplineFlush = 8208, CaplineGeoAligned = 8224
    }

    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5, Linked = 6 }

    public partial struct Extents
    {
        public Vector2 min;
        public Vector2 max;
        public Extents(Vector2 min, Vector2 max) { this.min = min; this.max = max; }
    }

    public partial struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public int lineNumber;
        public int pageNumber;
        public bool isVisible;
        public float pointSize;
        public Vector3 origin;
        public float xAdvance;
        public float ascender;
        public float baseLine;
        public float descender;
        public Vector3 topLeft;
        public Vector3 bottomLeft;
        public Vector3 topRight;
        public Vector3 bottomRight;
        public FontStyles style;
        public Color32 color;
    }

    public partial struct TMP_LineInfo
    {
        public int characterCount;
        public int visibleCharacterCount;
        public int spaceCount;
        public int wordCount;
        public int firstCharacterIndex;
        public int firstVisibleCharacterIndex;
        public int lastCharacterIndex;
        public int lastVisibleCharacterIndex;
        public float length;
        public float lineHeight;
        public float ascender;
        public float baseline;
        public float descender;
        public float maxAdvance;
        public float width;
        public float marginLeft;
        public float marginRight;
        public TextAlignmentOptions alignment;
        public Extents lineExtents;
    }

    public partial struct TMP_WordInfo
    {
        public TMP_Text textComponent;
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public int characterCount;
        public string GetWord()
        {
            var sb = new StringBuilder();
            var chars = textComponent.textInfo.characterInfo;
            for (int i = firstCharacterIndex; i <= lastCharacterIndex && i < chars.Length; i++) sb.Append(chars[i].character);
            return sb.ToString();
        }
    }

    public partial struct TMP_LinkInfo
    {
        public TMP_Text textComponent;
        public int hashCode;
        public int linkIdFirstCharacterIndex;
        public int linkIdLength;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        internal string linkID;
        /// <summary>The id given in the link tag.</summary>
        public string GetLinkID() { return linkID ?? string.Empty; }
        /// <summary>The visible text between the link tags.</summary>
        public string GetLinkText()
        {
            var sb = new StringBuilder();
            var chars = textComponent.textInfo.characterInfo;
            for (int i = linkTextfirstCharacterIndex; i < linkTextfirstCharacterIndex + linkTextLength && i < chars.Length; i++) sb.Append(chars[i].character);
            return sb.ToString();
        }
    }

    public partial class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int spaceCount;
        public int wordCount;
        public int linkCount;
        public int lineCount;
        public int pageCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_WordInfo[] wordInfo = new TMP_WordInfo[0];
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_TextInfo() { }
        public TMP_TextInfo(TMP_Text textComponent) { this.textComponent = textComponent; }
    }

    public abstract partial class TMP_Asset : ScriptableObject
    {
        public int hashCode;
        public Material material;
    }

    public partial class TMP_FontAsset : TMP_Asset { }
    public partial class TMP_SpriteAsset : TMP_Asset { }

    public abstract partial class TMP_Text : MaskableGraphic
    {
        private static readonly Regex s_Tag = new Regex("<(/?)([a-zA-Z]+)(?:=\"?([^\">]*)\"?)?[^>]*>");
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36;
        [SerializeField] protected float m_fontSizeMin = 18;
        [SerializeField] protected float m_fontSizeMax = 72;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_enableWordWrapping = true;
        [SerializeField] protected TextOverflowModes m_overflowMode = TextOverflowModes.Overflow;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected float m_characterSpacing, m_wordSpacing, m_lineSpacing, m_paragraphSpacing;
        [SerializeField] protected Vector4 m_margin;
        [SerializeField] protected int m_maxVisibleCharacters = 99999, m_maxVisibleWords = 99999, m_maxVisibleLines = 99999;
        [SerializeField] protected int m_firstVisibleCharacter;
        [SerializeField] protected int m_pageToDisplay = 1;
        [SerializeField] protected bool m_isRightToLeft;
        protected TMP_TextInfo m_textInfo;
        protected bool m_havePropertiesChanged = true;
        private bool m_isTextOverflowing;
        private float m_renderedWidth, m_renderedHeight;
        private Bounds m_textBounds;

        private T Changed<T>(T value) { m_havePropertiesChanged = true; SetVerticesDirty(); SetLayoutDirty(); return value; }

        public virtual string text
        {
            get { return m_text; }
            set { if (m_text == value) return; m_text = Changed(value ?? string.Empty); }
        }
        public TMP_FontAsset font { get { return m_fontAsset; } set { if (m_fontAsset != value) m_fontAsset = Changed(value); } }
        public virtual Material fontSharedMaterial { get { return m_sharedMaterial != null ? m_sharedMaterial : (m_fontAsset != null ? m_fontAsset.material : null); } set { m_sharedMaterial = Changed(value); SetMaterialDirty(); } }
        public virtual Material fontMaterial { get { return fontSharedMaterial; } set { fontSharedMaterial = value; } }
        public float fontSize { get { return m_fontSize; } set { if (m_fontSize != value) m_fontSize = Changed(value); } }
        public float fontSizeMin { get { return m_fontSizeMin; } set { m_fontSizeMin = Changed(value); } }
        public float fontSizeMax { get { return m_fontSizeMax; } set { m_fontSizeMax = Changed(value); } }
        public bool enableAutoSizing { get { return m_enableAutoSizing; } set { m_enableAutoSizing = Changed(value); } }
        public FontStyles fontStyle { get { return m_fontStyle; } set { m_fontStyle = Changed(value); } }
        public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = Changed(value); } }
        public bool enableWordWrapping { get { return m_enableWordWrapping; } set { m_enableWordWrapping = Changed(value); } }
        public TextOverflowModes overflowMode { get { return m_overflowMode; } set { m_overflowMode = Changed(value); } }
        public bool richText { get { return m_isRichText; } set { m_isRichText = Changed(value); } }
        public float characterSpacing { get { return m_characterSpacing; } set { m_characterSpacing = Changed(value); } }
        public float wordSpacing { get { return m_wordSpacing; } set { m_wordSpacing = Changed(value); } }
        public float lineSpacing { get { return m_lineSpacing; } set { m_lineSpacing = Changed(value); } }
        public float paragraphSpacing { get { return m_paragraphSpacing; } set { m_paragraphSpacing = Changed(value); } }
        public virtual Vector4 margin { get { return m_margin; } set { m_margin = Changed(value); } }
        public int maxVisibleCharacters { get { return m_maxVisibleCharacters; } set { m_maxVisibleCharacters = Changed(value); } }
        public int maxVisibleWords { get { return m_maxVisibleWords; } set { m_maxVisibleWords = Changed(value); } }
        public int maxVisibleLines { get { return m_maxVisibleLines; } set { m_maxVisibleLines = Changed(value); } }
        public int firstVisibleCharacter { get { return m_firstVisibleCharacter; } set { m_firstVisibleCharacter = Changed(value); } }
        public int pageToDisplay { get { return m_pageToDisplay; } set { m_pageToDisplay = Changed(value); } }
        public bool isRightToLeftText { get { return m_isRightToLeft; } set { m_isRightToLeft = Changed(value); } }
        public bool havePropertiesChanged { get { return m_havePropertiesChanged; } set { m_havePropertiesChanged = value; if (value) SetVerticesDirty(); } }

        /// <summary>The layout of the current text; laid out again first when anything changed.</summary>
        public TMP_TextInfo textInfo { get { if (m_textInfo == null || m_havePropertiesChanged) ForceMeshUpdate(); return m_textInfo; } }
        public bool isTextOverflowing { get { ForceIfChanged(); return m_isTextOverflowing; } }
        public float renderedWidth { get { ForceIfChanged(); return m_renderedWidth; } }
        public float renderedHeight { get { ForceIfChanged(); return m_renderedHeight; } }
        public Bounds textBounds { get { ForceIfChanged(); return m_textBounds; } }
        public Bounds bounds { get { return textBounds; } }
        private void ForceIfChanged() { if (m_textInfo == null || m_havePropertiesChanged) ForceMeshUpdate(); }

        public virtual float preferredWidth { get { return GetPreferredValues(m_text, float.PositiveInfinity, float.PositiveInfinity).x; } }
        public virtual float preferredHeight { get { return GetPreferredValues(m_text, rectTransform.rect.width, float.PositiveInfinity).y; } }

        /// <summary>
        /// Empty here, so nothing is recalculated; TextMesh Pro works out the mesh padding again
        /// from the current material when this is called.
        /// </summary>
        public void UpdateMeshPadding() { }

        public void SetText(string sourceText) { text = sourceText; }
        public void SetText(string sourceText, bool syncTextInputBox) { text = sourceText; }
        public void SetText(StringBuilder sourceText) { text = sourceText == null ? string.Empty : sourceText.ToString(); }
        public void SetText(char[] sourceText) { text = sourceText == null ? string.Empty : new string(sourceText); }
        public void SetText(string sourceText, float arg0) { text = Format(sourceText, arg0, 0, 0); }
        public void SetText(string sourceText, float arg0, float arg1) { text = Format(sourceText, arg0, arg1, 0); }
        public void SetText(string sourceText, float arg0, float arg1, float arg2) { text = Format(sourceText, arg0, arg1, arg2); }

        /// <summary>Replaces {0}..{2} with the numbers; {0:2} gives two decimals.</summary>
        private static string Format(string source, float a0, float a1, float a2)
        {
            if (source == null) return string.Empty;
            var args = new[] { a0, a1, a2 };
            return Regex.Replace(source, @"\{([0-2])(?::(\d+))?\}", m =>
            {
                float v = args[m.Groups[1].Value[0] - '0'];
                int decimals = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
                return v.ToString("F" + decimals, System.Globalization.CultureInfo.InvariantCulture);
            });
        }

        public Vector2 GetPreferredValues() { return GetPreferredValues(m_text, float.PositiveInfinity, float.PositiveInfinity); }
        public Vector2 GetPreferredValues(float width, float height) { return GetPreferredValues(m_text, width, height); }
        public Vector2 GetPreferredValues(string text) { return GetPreferredValues(text, float.PositiveInfinity, float.PositiveInfinity); }

        /// <summary>Width of the widest line and height of all lines when laid out in the given width (wrapped when word wrapping is on).</summary>
        public Vector2 GetPreferredValues(string text, float width, float height)
        {
            var info = new TMP_TextInfo(this);
            float fontSizeUsed = m_fontSize;
            Vector2 size = Layout(text ?? string.Empty, fontSizeUsed, m_enableWordWrapping && !float.IsInfinity(width) ? width - m_margin.x - m_margin.z : 0, info);
            return new Vector2(size.x + m_margin.x + m_margin.z, size.y + m_margin.y + m_margin.w);
        }

        public void ForceMeshUpdate() { ForceMeshUpdate(false, false); }

        /// <summary>Lays the text out in the rect now, filling textInfo (auto-sizing picks the largest size that fits).</summary>
        public void ForceMeshUpdate(bool ignoreActiveState, bool forceTextReparsing = false)
        {
            // Both arguments are ignored and the layout always runs, even on an inactive object;
            // in TextMesh Pro an inactive object is only updated when ignoreActiveState is true.
            var r = rectTransform.rect;
            float wrapWidth = m_enableWordWrapping ? r.width - m_margin.x - m_margin.z : 0;
            float maxHeight = r.height - m_margin.y - m_margin.w;
            var info = new TMP_TextInfo(this);
            Vector2 size;
            if (m_enableAutoSizing)
            {
                float fs = m_fontSizeMax;
                while (true)
                {
                    info = new TMP_TextInfo(this);
                    size = Layout(m_text, fs, wrapWidth, info);
                    bool fits = size.y <= maxHeight + 0.01f && (m_enableWordWrapping || size.x <= r.width - m_margin.x - m_margin.z + 0.01f);
                    if (fits || fs <= m_fontSizeMin) break;
                    fs = Mathf.Max(m_fontSizeMin, fs - 1f);
                }
                m_fontSize = fs;
            }
            else size = Layout(m_text, m_fontSize, wrapWidth, info);
            Place(info, r, size);
            m_textInfo = info;
            m_isTextOverflowing = size.y > maxHeight + 0.01f || (!m_enableWordWrapping && size.x > r.width - m_margin.x - m_margin.z + 0.01f);
            m_renderedWidth = size.x;
            m_renderedHeight = size.y;
            m_havePropertiesChanged = false;
        }

        private float LineHeight(float fs) { return fs + fs * 0.01f * m_lineSpacing; }
        private float Advance(char c, float fs) { return fs * 0.5f + fs * 0.01f * m_characterSpacing + (c == ' ' ? fs * 0.01f * m_wordSpacing : 0f); }

        /// <summary>Splits the text into characters, words, links and lines, placed from (0,0) at the top-left going down.</summary>
        private Vector2 Layout(string source, float fs, float wrapWidth, TMP_TextInfo info)
        {
            var chars = new List<TMP_CharacterInfo>();
            var links = new List<TMP_LinkInfo>();
            int linkStart = -1; string linkId = null; int linkIdPos = 0;
            source = source ?? string.Empty;
            var matches = m_isRichText ? s_Tag.Matches(source) : null;
            int m = 0;
            for (int i = 0; i < source.Length;)
            {
                if (matches != null && m < matches.Count && matches[m].Index == i)
                {
                    var t = matches[m++];
                    if (t.Groups[2].Value.Equals("link", StringComparison.OrdinalIgnoreCase))
                    {
                        if (t.Groups[1].Value.Length == 0) { linkStart = chars.Count; linkId = t.Groups[3].Value; linkIdPos = t.Groups[3].Index; }
                        else if (linkStart >= 0)
                        {
                            // The hash comes from string.GetHashCode, unlike TextMesh Pro, which
                            // computes its own simple hash of the link id, so these values will
                            // not match the library's and may differ between runtimes.
                            links.Add(new TMP_LinkInfo
                            {
                                textComponent = this, linkID = linkId, hashCode = linkId.GetHashCode(), linkIdFirstCharacterIndex = linkIdPos,
                                linkIdLength = linkId.Length, linkTextfirstCharacterIndex = linkStart, linkTextLength = chars.Count - linkStart
                            });
                            linkStart = -1;
                        }
                    }
                    i += t.Length;
                    continue;
                }
                char c = source[i];
                if ((m_fontStyle & FontStyles.UpperCase) != 0) c = char.ToUpperInvariant(c);
                else if ((m_fontStyle & FontStyles.LowerCase) != 0) c = char.ToLowerInvariant(c);
                chars.Add(new TMP_CharacterInfo { character = c, index = i, pointSize = fs, style = m_fontStyle, color = color });
                i++;
            }

            // Lines: break at '\n', and (when wrapping) before the word that would pass the width.
            var lineStarts = new List<int> { 0 };
            float x = 0, lh = LineHeight(fs);
            int lastSpace = -1;
            for (int i = 0; i < chars.Count; i++)
            {
                char c = chars[i].character;
                if (c == '\n') { lineStarts.Add(i + 1); x = 0; lastSpace = -1; continue; }
                float adv = Advance(c, fs);
                if (wrapWidth > 0 && c != ' ' && x + fs * 0.5f > wrapWidth + 0.01f && i > lineStarts[lineStarts.Count - 1])
                {
                    int start = lastSpace >= lineStarts[lineStarts.Count - 1] ? lastSpace + 1 : i;
                    lineStarts.Add(start);
                    x = 0;
                    for (int j = start; j < i; j++) x += Advance(chars[j].character, fs);
                    lastSpace = -1;
                }
                if (c == ' ') lastSpace = i;
                x += adv;
            }

            var lines = new List<TMP_LineInfo>();
            float maxWidth = 0;
            for (int l = 0; l < lineStarts.Count; l++)
            {
                int first = lineStarts[l], end = l + 1 < lineStarts.Count ? lineStarts[l + 1] : chars.Count;
                float baseline = -l * lh - fs * 0.8f;
                float cx = 0, width = 0;
                int firstVis = -1, lastVis = -1, visCount = 0, spaces = 0;
                for (int i = first; i < end; i++)
                {
                    var ci = chars[i];
                    float adv = ci.character == '\n' ? 0 : Advance(ci.character, fs);
                    ci.lineNumber = l;
                    ci.origin = new Vector3(cx, baseline, 0);
                    ci.baseLine = baseline;
                    ci.ascender = baseline + fs * 0.8f;
                    ci.descender = baseline - fs * 0.2f;
                    ci.xAdvance = cx + adv;
                    ci.bottomLeft = new Vector3(cx, ci.descender, 0);
                    ci.topLeft = new Vector3(cx, ci.ascender, 0);
                    float glyph = char.IsWhiteSpace(ci.character) ? 0 : fs * 0.5f;
                    ci.topRight = new Vector3(cx + glyph, ci.ascender, 0);
                    ci.bottomRight = new Vector3(cx + glyph, ci.descender, 0);
                    ci.isVisible = !char.IsWhiteSpace(ci.character);
                    if (ci.isVisible) { if (firstVis < 0) firstVis = i; lastVis = i; visCount++; width = cx + glyph; }
                    else if (ci.character == ' ') spaces++;
                    chars[i] = ci;
                    cx += adv;
                }
                maxWidth = Mathf.Max(maxWidth, width);
                lines.Add(new TMP_LineInfo
                {
                    characterCount = end - first, visibleCharacterCount = visCount, spaceCount = spaces,
                    firstCharacterIndex = first, lastCharacterIndex = Math.Max(first, end - 1),
                    firstVisibleCharacterIndex = firstVis < 0 ? first : firstVis, lastVisibleCharacterIndex = lastVis < 0 ? first : lastVis,
                    length = cx, width = width, lineHeight = lh, baseline = baseline, ascender = baseline + fs * 0.8f, descender = baseline - fs * 0.2f,
                    maxAdvance = cx, alignment = m_textAlignment, marginLeft = m_margin.x, marginRight = m_margin.z,
                    lineExtents = new Extents(new Vector2(0, baseline - fs * 0.2f), new Vector2(width, baseline + fs * 0.8f))
                });
            }

            // Words: runs of letters, digits, apostrophes and hyphens, counted per line.
            var words = new List<TMP_WordInfo>();
            for (int i = 0; i < chars.Count;)
            {
                if (!IsWordChar(chars[i].character)) { i++; continue; }
                int s = i;
                while (i < chars.Count && IsWordChar(chars[i].character) && chars[i].lineNumber == chars[s].lineNumber) i++;
                words.Add(new TMP_WordInfo { textComponent = this, firstCharacterIndex = s, lastCharacterIndex = i - 1, characterCount = i - s });
                var li = lines[chars[s].lineNumber]; li.wordCount++; lines[chars[s].lineNumber] = li;
            }

            info.characterInfo = chars.ToArray();
            info.lineInfo = lines.ToArray();
            info.wordInfo = words.ToArray();
            info.linkInfo = links.ToArray();
            info.characterCount = chars.Count;
            info.lineCount = chars.Count == 0 ? 0 : lines.Count;
            info.wordCount = words.Count;
            info.linkCount = links.Count;
            info.spaceCount = chars.FindAll(c => c.character == ' ').Count;
            info.pageCount = 1;
            return new Vector2(maxWidth, chars.Count == 0 ? 0 : lines.Count * lh);
        }

        private static bool IsWordChar(char c) { return char.IsLetterOrDigit(c) || c == '\'' || c == '-'; }

        /// <summary>Moves the laid-out text into the rect by the alignment and margins; sets pages and visibility.</summary>
        private void Place(TMP_TextInfo info, Rect r, Vector2 size)
        {
            // Only the left, center and right columns and the top, middle, midline and bottom rows
            // are told apart here. Justified, flush and geo-aligned lines are laid out as left,
            // and baseline and capline rows as top. TextMesh Pro spreads justified lines across
            // the width instead.
            int h = (int)m_textAlignment & 0xFF, v = (int)m_textAlignment & 0xFF00;
            float innerW = r.width - m_margin.x - m_margin.z, innerH = r.height - m_margin.y - m_margin.w;
            float top = r.yMax - m_margin.y;
            if (v == 512 || v == 4096) top -= (innerH - size.y) * 0.5f;
            else if (v == 1024) top -= innerH - size.y;
            float lh = info.lineCount > 0 ? info.lineInfo[0].lineHeight : 0;
            int linesPerPage = lh > 0 && innerH > 0 ? Math.Max(1, (int)((innerH + 0.01f) / lh)) : int.MaxValue;
            info.pageCount = info.lineCount == 0 || linesPerPage == int.MaxValue ? 1 : (info.lineCount + linesPerPage - 1) / linesPerPage;
            var offsets = new Vector3[info.lineInfo.Length];
            for (int l = 0; l < info.lineInfo.Length; l++)
            {
                var li = info.lineInfo[l];
                float left = r.xMin + m_margin.x;
                if (h == 2) left += (innerW - li.width) * 0.5f;
                else if (h == 4) left += innerW - li.width;
                // Of the overflow modes, only Page changes anything here, and pageToDisplay hides
                // nothing. TextMesh Pro shows only that page in Page mode, and with Ellipsis or
                // Truncate it cuts the text or adds an ellipsis; this stub keeps every line.
                int page = m_overflowMode == TextOverflowModes.Page && linesPerPage != int.MaxValue ? l / linesPerPage : 0;
                float pageShift = page * linesPerPage * li.lineHeight;
                offsets[l] = new Vector3(left, top + pageShift, 0);
                li.baseline += offsets[l].y; li.ascender += offsets[l].y; li.descender += offsets[l].y;
                li.lineExtents = new Extents(li.lineExtents.min + (Vector2)offsets[l], li.lineExtents.max + (Vector2)offsets[l]);
                info.lineInfo[l] = li;
            }
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0; i < info.characterCount; i++)
            {
                var ci = info.characterInfo[i];
                var o = offsets[ci.lineNumber];
                ci.origin += o; ci.bottomLeft += o; ci.topLeft += o; ci.topRight += o; ci.bottomRight += o;
                ci.baseLine += o.y; ci.ascender += o.y; ci.descender += o.y; ci.xAdvance += o.x;
                ci.pageNumber = m_overflowMode == TextOverflowModes.Page && linesPerPage != int.MaxValue ? ci.lineNumber / linesPerPage : 0;
                ci.isVisible = ci.isVisible && i >= m_firstVisibleCharacter && i < m_maxVisibleCharacters && ci.lineNumber < m_maxVisibleLines;
                if (ci.isVisible) { min = Vector2.Min(min, ci.bottomLeft); max = Vector2.Max(max, ci.topRight); }
                info.characterInfo[i] = ci;
            }
            var b = new Bounds();
            if (min.x <= max.x) b.SetMinMax(min, max);
            m_textBounds = b;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class TextMeshProUGUI : TMP_Text, ILayoutElement
    {
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return 0; } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class TextMeshPro : TMP_Text { }

    /// <summary>Hit tests on the laid-out characters of a text, in the text's local space.</summary>
    public static partial class TMP_TextUtilities
    {
        private static Vector2 Local(TMP_Text text, Vector3 position, Camera camera)
        {
            Vector2 local;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(text.rectTransform, position, camera, out local);
            return local;
        }

        private static bool Inside(TMP_CharacterInfo c, Vector2 p)
        {
            return p.x >= c.bottomLeft.x && p.x <= c.topRight.x && p.y >= c.descender && p.y <= c.ascender;
        }

        /// <summary>Index of the link whose text holds the point, or -1.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            var info = text.textInfo;
            var p = Local(text, position, camera);
            for (int l = 0; l < info.linkCount; l++)
            {
                var link = info.linkInfo[l];
                for (int i = link.linkTextfirstCharacterIndex; i < link.linkTextfirstCharacterIndex + link.linkTextLength; i++)
                    if (Inside(info.characterInfo[i], p)) return l;
            }
            return -1;
        }

        /// <summary>Index of the word that holds the point, or -1.</summary>
        public static int FindIntersectingWord(TMP_Text text, Vector3 position, Camera camera)
        {
            var info = text.textInfo;
            var p = Local(text, position, camera);
            for (int w = 0; w < info.wordCount; w++)
            {
                var word = info.wordInfo[w];
                for (int i = word.firstCharacterIndex; i <= word.lastCharacterIndex; i++)
                    if (Inside(info.characterInfo[i], p)) return w;
            }
            return -1;
        }

        /// <summary>Index of the character that holds the point, or -1.</summary>
        public static int FindIntersectingCharacter(TMP_Text text, Vector3 position, Camera camera, bool visibleOnly)
        {
            var info = text.textInfo;
            var p = Local(text, position, camera);
            for (int i = 0; i < info.characterCount; i++)
            {
                var c = info.characterInfo[i];
                if (visibleOnly && !c.isVisible) continue;
                if (Inside(c, p)) return i;
            }
            return -1;
        }
    }
}
