// Stand-in for the Unity engine: UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, RawImage, Text, masks, mesh effects,
// VertexHelper) and the canvas update registry. Nothing is drawn; colours, sprites and texts are kept and the vertex
// streams are really built (OnPopulateMesh, then the IMeshModifier components) when a canvas update runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

    /// <summary>Pending layout and graphic rebuilds; run by Canvas.ForceUpdateCanvases and after every frame's LateUpdate.</summary>
    public partial class CanvasUpdateRegistry
    {
        private static readonly CanvasUpdateRegistry s_Instance = new CanvasUpdateRegistry();
        private readonly List<ICanvasElement> m_Layout = new List<ICanvasElement>();
        private readonly List<ICanvasElement> m_Graphic = new List<ICanvasElement>();
        private bool m_Updating;

        public static CanvasUpdateRegistry instance { get { return s_Instance; } }
        /// <summary>Makes sure the registry (and its per-frame hook) exists.</summary>
        internal static void Touch() { }

        static CanvasUpdateRegistry()
        {
            EngineLoop.LateUpdated += () => { RectChangeWatcher.Poll(); PerformUpdate(); };
            EngineLoop.Resetting += () => { s_Instance.m_Layout.Clear(); s_Instance.m_Graphic.Clear(); s_Instance.m_Updating = false; };
        }

        public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element) { TryRegisterCanvasElementForLayoutRebuild(element); }
        public static bool TryRegisterCanvasElementForLayoutRebuild(ICanvasElement element)
        {
            // While any part of an update runs, this request is refused silently. Unity refuses a
            // layout request only during its layout pass, and it logs an error when it does.
            if (s_Instance.m_Updating || s_Instance.m_Layout.Contains(element)) return false;
            s_Instance.m_Layout.Add(element); return true;
        }
        public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element) { TryRegisterCanvasElementForGraphicRebuild(element); }
        public static bool TryRegisterCanvasElementForGraphicRebuild(ICanvasElement element)
        {
            // A graphic request made by a layout Rebuild or LayoutComplete is dropped here,
            // because m_Updating also covers the layout pass. Unity accepts such a request and
            // rebuilds that graphic later in the same update.
            if (s_Instance.m_Updating || s_Instance.m_Graphic.Contains(element)) return false;
            s_Instance.m_Graphic.Add(element); return true;
        }
        public static void UnRegisterCanvasElementForRebuild(ICanvasElement element) { s_Instance.m_Layout.Remove(element); s_Instance.m_Graphic.Remove(element); }
        /// <summary>
        /// One flag answers both questions, so both are true for the whole update. Unity tracks the
        /// layout and graphic passes apart.
        /// </summary>
        public static bool IsRebuildingLayout() { return s_Instance.m_Updating; }
        public static bool IsRebuildingGraphics() { return s_Instance.m_Updating; }

        internal static void PerformUpdate()
        {
            var r = s_Instance;
            if (r.m_Updating) return;
            r.m_Updating = true;
            try
            {
                var layout = r.m_Layout.ToArray(); r.m_Layout.Clear();
                // Parents first, as Unity sorts by depth in the hierarchy.
                Array.Sort(layout, (a, b) => Depth(a).CompareTo(Depth(b)));
                for (var u = CanvasUpdate.Prelayout; u <= CanvasUpdate.PostLayout; u++)
                    foreach (var e in layout) if (!e.IsDestroyed()) e.Rebuild(u);
                foreach (var e in layout) if (!e.IsDestroyed()) e.LayoutComplete();
                var graphics = r.m_Graphic.ToArray(); r.m_Graphic.Clear();
                for (var u = CanvasUpdate.PreRender; u < CanvasUpdate.MaxUpdateValue; u++)
                    foreach (var e in graphics) if (!e.IsDestroyed()) e.Rebuild(u);
                foreach (var e in graphics) if (!e.IsDestroyed()) e.GraphicUpdateComplete();
            }
            finally { r.m_Updating = false; }
        }

        private static int Depth(ICanvasElement e)
        {
            int d = 0;
            for (var t = e.IsDestroyed() ? null : e.transform; t != null; t = t.parent) d++;
            return d;
        }
    }

    /// <summary>Sends OnRectTransformDimensionsChange and OnTransformChildrenChanged, which Unity raises when a rect's size
    /// or a transform's children change: checked once a frame (after LateUpdate) for every enabled script that has them.</summary>
    internal static class RectChangeWatcher
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<MonoBehaviour, (Vector2 size, int children)> s_Last = new Dictionary<MonoBehaviour, (Vector2, int)>();

        static RectChangeWatcher() { EngineLoop.Resetting += () => s_Last.Clear(); }

        private static MethodInfo Method(Type type, string name)
        {
            MethodInfo m;
            if (s_Methods.TryGetValue((type, name), out m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType) m = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
            return s_Methods[(type, name)] = m;
        }

        private static void Send(MonoBehaviour mb, MethodInfo m)
        {
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal static void Poll()
        {
            var seen = new HashSet<MonoBehaviour>();
            foreach (var mb in Object.FindObjectsOfType<MonoBehaviour>())
            {
                var dims = Method(mb.GetType(), "OnRectTransformDimensionsChange");
                var kids = Method(mb.GetType(), "OnTransformChildrenChanged");
                if ((dims == null && kids == null) || !mb.isActiveAndEnabled) continue;
                var rt = mb.transform as RectTransform;
                var now = (rt != null ? rt.rect.size : Vector2.zero, mb.transform.childCount);
                seen.Add(mb);
                (Vector2 size, int children) last;
                bool had = s_Last.TryGetValue(mb, out last);
                s_Last[mb] = now;
                // A script seen for the first time only records its size and child count, so a
                // change made before its first poll sends nothing. Unity sends these messages at
                // the moment of the change.
                if (!had) continue;
                if (dims != null && rt != null && last.size != now.Item1) Send(mb, dims);
                if (kids != null && last.children != now.Item2) Send(mb, kids);
            }
            foreach (var gone in new List<MonoBehaviour>(s_Last.Keys)) if (!seen.Contains(gone)) s_Last.Remove(gone);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract partial class Graphic : UIBehaviour, ICanvasElement
    {
        private static Material s_DefaultUI;
        protected static Texture2D s_WhiteTexture;
        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        private bool m_VertsDirty, m_MaterialDirty;
        private int m_FadeId;
        private CanvasRenderer m_CanvasRenderer;
        /// <summary>The last vertex stream built by a canvas update (what Unity hands to the CanvasRenderer).</summary>
        internal readonly List<UIVertex> m_BuiltVertices = new List<UIVertex>();

        public static Material defaultGraphicMaterial { get { if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default")); return s_DefaultUI; } }
        internal static Texture2D WhiteTexture { get { if (s_WhiteTexture == null) s_WhiteTexture = Texture2D.whiteTexture; return s_WhiteTexture; } }

        public virtual Color color { get { return m_Color; } set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { if (m_Material != value) { m_Material = value; SetMaterialDirty(); } }
        }
        public virtual Material materialForRendering
        {
            get
            {
                var m = material;
                foreach (var c in GetComponents<Component>()) { var mod = c as IMaterialModifier; if (mod != null) m = mod.GetModifiedMaterial(m); }
                return m;
            }
        }
        public virtual Texture mainTexture { get { return WhiteTexture; } }
        public RectTransform rectTransform { get { return transform as RectTransform ?? GetComponent<RectTransform>(); } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null) { m_CanvasRenderer = GetComponent<CanvasRenderer>(); if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>(); }
                return m_CanvasRenderer;
            }
        }
        /// <summary>Order among the canvas' graphics: later in the hierarchy is drawn on top.</summary>
        public int depth
        {
            get
            {
                var c = canvas;
                if (c == null) return -1;
                // Unity reads this from the renderer's absolute depth after drawing, giving -1 for
                // a graphic that was not drawn. Here it is the index in the array
                // GetComponentsInChildren returns, worked out again on every read.
                return Array.IndexOf(c.GetComponentsInChildren<Graphic>(), this);
            }
        }

        protected override void OnEnable() { base.OnEnable(); if (s_WhiteTexture == null) s_WhiteTexture = Texture2D.whiteTexture; SetAllDirty(); }
        protected override void OnDisable() { CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this); base.OnDisable(); }
        protected override void OnRectTransformDimensionsChange() { if (gameObject.activeInHierarchy) { SetLayoutDirty(); SetVerticesDirty(); } }
        protected override void OnTransformParentChanged() { base.OnTransformParentChanged(); if (IsActive()) SetAllDirty(); }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetLayoutDirty() { if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); }
        public virtual void SetVerticesDirty() { if (IsActive()) { m_VertsDirty = true; CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this); } }
        public virtual void SetMaterialDirty() { if (IsActive()) { m_MaterialDirty = true; CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this); } }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender) return;
            if (m_VertsDirty) { UpdateGeometry(); m_VertsDirty = false; }
            if (m_MaterialDirty) { UpdateMaterial(); m_MaterialDirty = false; }
        }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }

        protected virtual void UpdateMaterial() { }
        protected virtual void UpdateGeometry()
        {
            var vh = new VertexHelper();
            var r = rectTransform.rect;
            if (r.width >= 0 && r.height >= 0) OnPopulateMesh(vh); else vh.Clear();
            foreach (var c in GetComponents<Component>())
            {
                var mod = c as IMeshModifier;
                var b = c as Behaviour;
                if (mod != null && (b == null || b.enabled)) mod.ModifyMesh(vh);
            }
            m_BuiltVertices.Clear();
            vh.GetUIVertexStream(m_BuiltVertices);
        }

        /// <summary>One quad over the rect, in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>
        /// The rect is returned unrounded. Unity snaps it to whole screen pixels when the canvas is
        /// pixel perfect and not in world space. PixelAdjustPoint likewise never snaps here.
        /// </summary>
        public Rect GetPixelAdjustedRect() { return rectTransform.rect; }
        public Vector2 PixelAdjustPoint(Vector2 point) { return point; }
        public virtual void SetNativeSize() { }

        /// <summary>True when the screen point falls inside the rect and no parent CanvasGroup blocks raycasts.</summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled) { if (!g.blocksRaycasts) return false; if (g.ignoreParentGroups) break; }
            }
            // Unity's Graphic.Raycast makes no rect test, leaving that to GraphicRaycaster, and
            // asks every ICanvasRaycastFilter up the hierarchy, such as masks and image alpha.
            // Here the rect is tested, only CanvasGroups are asked, and masks are checked in
            // GraphicRaycaster.MasksAllow.
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true); }

        /// <summary>Fades the CanvasRenderer's colour to the target: at once when the duration is zero or the object is inactive, else over time.</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            var start = canvasRenderer.GetColor();
            if (!useRGB) targetColor = new Color(start.r, start.g, start.b, targetColor.a);
            if (!useAlpha) targetColor.a = start.a;
            int id = ++m_FadeId;
            if (duration <= 0f || !isActiveAndEnabled) { canvasRenderer.SetColor(targetColor); return; }
            StartCoroutine(Fade(start, targetColor, duration, ignoreTimeScale, id));
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false); }

        /// <summary>Steps the colour each frame until done or until a newer fade starts.</summary>
        private IEnumerator Fade(Color from, Color to, float duration, bool ignoreTimeScale, int id)
        {
            for (float t = 0f; t < duration && id == m_FadeId;)
            {
                t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                canvasRenderer.SetColor(Color.Lerp(from, to, Mathf.Clamp01(t / duration)));
                if (t < duration) yield return null;
            }
        }
    }

    public interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }
    public interface IMaskable { void RecalculateMasking(); }
    public interface IClippable { void RecalculateClipping(); }

    public abstract partial class MaskableGraphic : Graphic, IMaskable, IClippable, IMaterialModifier
    {
        [SerializeField] private bool m_Maskable = true;
        public bool maskable { get { return m_Maskable; } set { m_Maskable = value; SetMaterialDirty(); } }
        /// <summary>
        /// Returns the material unchanged, whereas Unity substitutes a stencil material for a
        /// graphic under a Mask.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }
        public virtual void RecalculateMasking() { SetMaterialDirty(); }
        /// <summary>
        /// Does nothing here. Unity registers the graphic with its RectMask2D parent so the graphic
        /// is clipped to that rect.
        /// </summary>
        public virtual void RecalculateClipping() { }
    }

    public partial class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        [SerializeField] private Sprite m_Sprite;
        private Sprite m_OverrideSprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private bool m_FillCenter = true;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private bool m_FillClockwise = true;
        [SerializeField] private int m_FillOrigin;
        [SerializeField] private bool m_UseSpriteMesh;

        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { if (m_OverrideSprite != value) { m_OverrideSprite = value; SetAllDirty(); } } }
        public Type type { get { return m_Type; } set { if (m_Type != value) { m_Type = value; SetVerticesDirty(); } } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { if (m_PreserveAspect != value) { m_PreserveAspect = value; SetVerticesDirty(); } } }
        public bool fillCenter { get { return m_FillCenter; } set { if (m_FillCenter != value) { m_FillCenter = value; SetVerticesDirty(); } } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { if (m_FillMethod != value) { m_FillMethod = value; SetVerticesDirty(); m_FillOrigin = 0; } } }
        public float fillAmount { get { return m_FillAmount; } set { var v = Mathf.Clamp01(value); if (m_FillAmount != v) { m_FillAmount = v; SetVerticesDirty(); } } }
        public bool fillClockwise { get { return m_FillClockwise; } set { if (m_FillClockwise != value) { m_FillClockwise = value; SetVerticesDirty(); } } }
        public int fillOrigin { get { return m_FillOrigin; } set { if (m_FillOrigin != value) { m_FillOrigin = value; SetVerticesDirty(); } } }
        public bool useSpriteMesh { get { return m_UseSpriteMesh; } set { if (m_UseSpriteMesh != value) { m_UseSpriteMesh = value; SetVerticesDirty(); } } }
        /// <summary>
        /// Only stored: no alpha test is made. Unity's Image rejects raycast points where the
        /// sprite's alpha is below this threshold.
        /// </summary>
        public float alphaHitTestMinimumThreshold { get; set; }
        public bool hasBorder { get { var s = overrideSprite; return s != null && s.border.sqrMagnitude > 0f; } }

        public float pixelsPerUnit
        {
            get
            {
                float spritePpu = overrideSprite != null ? overrideSprite.pixelsPerUnit : 100f;
                var c = canvas;
                float refPpu = c != null ? c.referencePixelsPerUnit : 100f;
                return spritePpu / refPpu;
            }
        }

        public override Texture mainTexture
        {
            get
            {
                var s = overrideSprite;
                if (s != null && s.texture != null) return s.texture;
                if (material != null && material.mainTexture != null) return material.mainTexture;
                return WhiteTexture;
            }
        }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            var s = overrideSprite;
            if (s == null) return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(s.rect.width / pixelsPerUnit, s.rect.height / pixelsPerUnit);
            SetAllDirty();
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        /// <summary>
        /// Every image type gives the whole sprite size here. Unity gives only the border size for
        /// a Sliced or Tiled image.
        /// </summary>
        public virtual float preferredWidth { get { return overrideSprite == null ? 0f : overrideSprite.rect.size.x / pixelsPerUnit; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float preferredHeight { get { return overrideSprite == null ? 0f : overrideSprite.rect.size.y / pixelsPerUnit; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    public partial class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get { return m_Texture; } set { if (m_Texture != value) { m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); } } }
        public Rect uvRect { get { return m_UVRect; } set { if (m_UVRect != value) { m_UVRect = value; SetVerticesDirty(); } } }
        public override Texture mainTexture
        {
            get
            {
                if (m_Texture != null) return m_Texture;
                if (material != null && material.mainTexture != null) return material.mainTexture;
                return WhiteTexture;
            }
        }

        public override void SetNativeSize()
        {
            var tex = mainTexture;
            if (tex == null) return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            // The size is not rounded here, while Unity rounds each side to a whole number. A
            // 100-pixel-wide texture with uvRect width 0.333 gives 33.3 here and 33 in Unity.
            rt.sizeDelta = new Vector2(tex.width * uvRect.width, tex.height * uvRect.height);
        }
    }

    /// <summary>Legacy UI text. Sizes are estimated: a glyph is half the font size wide, a line one font size (times lineSpacing) high.</summary>
    public partial class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] private Font m_Font;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private bool m_AlignByGeometry;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private int m_MinSize = 10;
        [SerializeField] private int m_MaxSize = 40;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] private float m_LineSpacing = 1f;
        private TextGenerator m_TextCache, m_TextCacheForLayout;

        public Font font { get { return m_Font; } set { if (m_Font != value) { m_Font = value; SetAllDirty(); } } }
        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value)) { if (string.IsNullOrEmpty(m_Text)) return; m_Text = ""; SetVerticesDirty(); }
                else if (m_Text != value) { m_Text = value; SetVerticesDirty(); SetLayoutDirty(); }
            }
        }
        public int fontSize { get { return m_FontSize; } set { if (m_FontSize != value) { m_FontSize = value; SetAllDirty(); } } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { if (m_FontStyle != value) { m_FontStyle = value; SetAllDirty(); } } }
        public TextAnchor alignment { get { return m_Alignment; } set { if (m_Alignment != value) { m_Alignment = value; SetVerticesDirty(); } } }
        public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; SetVerticesDirty(); } }
        public bool supportRichText { get { return m_RichText; } set { if (m_RichText != value) { m_RichText = value; SetAllDirty(); } } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { if (m_BestFit != value) { m_BestFit = value; SetAllDirty(); } } }
        public int resizeTextMinSize { get { return m_MinSize; } set { if (m_MinSize != value) { m_MinSize = value; SetAllDirty(); } } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { if (m_MaxSize != value) { m_MaxSize = value; SetAllDirty(); } } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { if (m_HorizontalOverflow != value) { m_HorizontalOverflow = value; SetAllDirty(); } } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { if (m_VerticalOverflow != value) { m_VerticalOverflow = value; SetAllDirty(); } } }
        public float lineSpacing { get { return m_LineSpacing; } set { if (m_LineSpacing != value) { m_LineSpacing = value; SetAllDirty(); } } }
        /// <summary>
        /// This is always the canvas scale factor here. Unity uses it only for dynamic fonts; for a
        /// fixed-size font it returns font.fontSize divided by fontSize.
        /// </summary>
        public float pixelsPerUnit { get { var c = canvas; return c == null ? 1f : c.scaleFactor; } }

        public override Texture mainTexture { get { return font != null && font.material != null && font.material.mainTexture != null ? font.material.mainTexture : WhiteTexture; } }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                generationExtents = extents, font = font, fontSize = fontSize, fontStyle = fontStyle, lineSpacing = lineSpacing,
                richText = supportRichText, scaleFactor = pixelsPerUnit, textAnchor = alignment, alignByGeometry = alignByGeometry,
                resizeTextForBestFit = resizeTextForBestFit, resizeTextMinSize = resizeTextMinSize, resizeTextMaxSize = resizeTextMaxSize,
                horizontalOverflow = horizontalOverflow, verticalOverflow = verticalOverflow, color = color, pivot = rectTransform.pivot,
                updateBounds = false, generateOutOfBounds = true
            };
        }

        /// <summary>Laid out for the current rect.</summary>
        public TextGenerator cachedTextGenerator
        {
            get
            {
                if (m_TextCache == null) m_TextCache = new TextGenerator();
                // Each read lays the text out again for the rect at that moment. Unity's getter
                // only returns the generator as the last mesh build left it.
                m_TextCache.Populate(text, GetGenerationSettings(rectTransform.rect.size));
                return m_TextCache;
            }
        }
        /// <summary>Laid out with no size limit, for the layout values.</summary>
        public TextGenerator cachedTextGeneratorForLayout { get { if (m_TextCacheForLayout == null) m_TextCacheForLayout = new TextGenerator(); return m_TextCacheForLayout; } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        public virtual float preferredWidth { get { return cachedTextGeneratorForLayout.GetPreferredWidth(text, GetGenerationSettings(Vector2.zero)) / pixelsPerUnit; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float preferredHeight
        {
            get { return cachedTextGeneratorForLayout.GetPreferredHeight(text, GetGenerationSettings(new Vector2(GetPixelAdjustedRect().size.x, 0f))) / pixelsPerUnit; }
        }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    /// <summary>Shows only what lies inside its graphic's rect (kept as a flag: nothing is drawn).</summary>
    [RequireComponent(typeof(RectTransform))]
    public partial class Mask : UIBehaviour, IMaterialModifier
    {
        [SerializeField] private bool m_ShowMaskGraphic = true;
        public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; if (graphic != null) graphic.SetMaterialDirty(); } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public virtual bool MaskEnabled() { return IsActive() && graphic != null; }
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }
        /// <summary>
        /// Returns the material unchanged, so showMaskGraphic has no visible effect here. Unity
        /// returns a stencil material, and with showMaskGraphic off that material writes no colour.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class RectMask2D : UIBehaviour
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        /// <summary>
        /// This is the mask's local rect. Unity gives the rect in its canvas' space, so the two
        /// agree only when the mask has no offset, rotation or scale relative to the canvas.
        /// </summary>
        public Rect canvasRect { get { return rectTransform.rect; } }
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }
    }

    public abstract partial class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        protected override void OnEnable() { base.OnEnable(); if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); base.OnDisable(); }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>Adds a copy of the mesh behind it, moved by effectDistance and tinted with effectColor.</summary>
    public partial class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] private bool m_UseGraphicAlpha = true;

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; if (graphic != null) graphic.SetVerticesDirty(); } }
        /// <summary>
        /// Stored as given, whereas Unity clamps each component to plus or minus 600.
        /// </summary>
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; if (graphic != null) graphic.SetVerticesDirty(); } }
        public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; if (graphic != null) graphic.SetVerticesDirty(); } }

        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                var v = verts[i];
                v.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
                var c = color;
                if (m_UseGraphicAlpha) c.a = (byte)(c.a * verts[i].color.a / 255);
                v.color = c;
                verts.Add(v);
            }
        }

        /// <summary>Moves the copies (appended after the originals) in front, so they are drawn first.</summary>
        protected static void PutCopiesFirst(List<UIVertex> verts, int originals)
        {
            var originalRun = verts.GetRange(0, originals);
            verts.RemoveRange(0, originals);
            verts.AddRange(originalRun);
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            int n = verts.Count;
            ApplyShadow(verts, effectColor, 0, n, effectDistance.x, effectDistance.y);
            PutCopiesFirst(verts, n);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }

    /// <summary>Four shadows, one toward each corner.</summary>
    public partial class Outline : Shadow
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            int n = verts.Count;
            var d = effectDistance;
            ApplyShadow(verts, effectColor, 0, n, d.x, d.y);
            ApplyShadow(verts, effectColor, 0, n, d.x, -d.y);
            ApplyShadow(verts, effectColor, 0, n, -d.x, d.y);
            ApplyShadow(verts, effectColor, 0, n, -d.x, -d.y);
            PutCopiesFirst(verts, n);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }

    public partial struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
        public Vector2 uv2;
        public Vector2 uv3;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero, normal = new Vector3(0f, 0f, -1f), tangent = new Vector4(1f, 0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255), uv0 = Vector2.zero, uv1 = Vector2.zero
        };
    }

    /// <summary>Vertices and triangle indices of a UI mesh under construction.</summary>
    public partial class VertexHelper : IDisposable
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public int currentVertCount { get { return m_Verts.Count; } }
        public int currentIndexCount { get { return m_Indices.Count; } }
        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void Dispose() { Clear(); }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }

        public void AddVert(UIVertex v) { m_Verts.Add(v); }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector3 normal, Vector4 tangent)
        {
            m_Verts.Add(new UIVertex { position = position, color = color, uv0 = uv0, uv1 = uv1, normal = normal, tangent = tangent });
        }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            AddVert(position, color, uv0, Vector2.zero, UIVertex.simpleVert.normal, UIVertex.simpleVert.tangent);
        }
        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = currentVertCount;
            for (int i = 0; i < 4; i++) AddVert(verts[i]);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }

        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            if (verts != null) m_Verts.AddRange(verts);
            if (indices != null) m_Indices.AddRange(indices);
        }

        /// <summary>Every three vertices make a triangle.</summary>
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null) return;
            int start = m_Verts.Count;
            m_Verts.AddRange(verts);
            for (int i = 0; i < verts.Count; i++) m_Indices.Add(start + i);
        }

        /// <summary>One vertex per triangle corner, in index order.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (var i in m_Indices) stream.Add(m_Verts[i]);
        }
    }

    /// <summary>Raycasts against the Graphics under its Canvas: a graphic is hit when the point lies in its rect.</summary>
    [RequireComponent(typeof(Canvas))]
    public partial class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }
        /// <summary>
        /// ignoreReversedGraphics and blockingObjects are only stored; Raycast reads neither. Unity
        /// skips graphics facing away from the camera and lets 2D or 3D colliders in front block
        /// the hit.
        /// </summary>
        public bool ignoreReversedGraphics = true;
        public BlockingObjects blockingObjects = BlockingObjects.None;

        private Canvas canvas { get { return GetComponent<Canvas>(); } }
        public override Camera eventCamera
        {
            // A world space canvas with no worldCamera gives null here, while Unity falls back to
            // Camera.main for it.
            get { var c = canvas; return c == null || c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera; }
        }
        public override int sortOrderPriority { get { var c = canvas; return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : base.sortOrderPriority; } }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var c = canvas;
            if (c == null) return;
            var cam = eventCamera;
            foreach (var g in c.GetComponentsInChildren<Graphic>())
            {
                // Unity also skips graphics its renderer culled or never drew, and it measures
                // distance from the camera on non-overlay canvases. Here distance is always 0.
                if (!g.raycastTarget || g.canvas != c || !g.Raycast(eventData.position, cam)) continue;
                if (!MasksAllow(g, eventData.position, cam)) continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject, module = this, distance = 0f, index = resultAppendList.Count, depth = g.depth,
                    sortingLayer = c.sortingLayerID, sortingOrder = c.sortingOrder, screenPosition = eventData.position,
                    worldPosition = g.transform.position
                });
            }
        }

        private static bool MasksAllow(Graphic g, Vector2 sp, Camera cam)
        {
            for (var t = g.transform.parent; t != null; t = t.parent)
            {
                var m = t.GetComponent<Mask>();
                if (m != null && m.isActiveAndEnabled && !m.IsRaycastLocationValid(sp, cam)) return false;
                var m2 = t.GetComponent<RectMask2D>();
                if (m2 != null && m2.isActiveAndEnabled && !m2.IsRaycastLocationValid(sp, cam)) return false;
            }
            return true;
        }
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    public partial struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool generateOutOfBounds;
    }

    /// <summary>Estimates text sizes: each glyph half the font size wide, each line one font size times the line spacing high.</summary>
    public sealed partial class TextGenerator
    {
        private static readonly Regex s_Tags = new Regex("<[^>]*>");
        public int fontSizeUsedForBestFit { get; private set; }
        public int lineCount { get; private set; }
        public int characterCount { get; private set; }

        private static string Plain(string str, TextGenerationSettings s) { str = str ?? ""; return s.richText ? s_Tags.Replace(str, "") : str; }
        private static float Scale(TextGenerationSettings s) { return s.scaleFactor > 0f ? s.scaleFactor : 1f; }

        private static List<string> Lines(string plain, int size, TextGenerationSettings s)
        {
            var lines = new List<string>();
            float maxW = s.generationExtents.x;
            float glyph = size * 0.5f * Scale(s);
            foreach (var line in plain.Split('\n'))
            {
                if (s.horizontalOverflow == HorizontalWrapMode.Overflow || maxW <= 0f || glyph <= 0f) { lines.Add(line); continue; }
                int perLine = Math.Max(1, (int)(maxW / glyph));
                var cur = "";
                foreach (var word in line.Split(' '))
                {
                    var next = cur.Length == 0 ? word : cur + " " + word;
                    if (next.Length <= perLine || cur.Length == 0) cur = next;
                    else { lines.Add(cur); cur = word; }
                    while (cur.Length > perLine) { lines.Add(cur.Substring(0, perLine)); cur = cur.Substring(perLine); }
                }
                lines.Add(cur);
            }
            return lines;
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            var s = settings; s.generationExtents = Vector2.zero;
            float w = 0f;
            foreach (var l in Lines(Plain(str, s), s.fontSize, s)) w = Math.Max(w, l.Length * s.fontSize * 0.5f * Scale(s));
            return w;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            return Lines(Plain(str, settings), settings.fontSize, settings).Count * settings.fontSize * settings.lineSpacing * Scale(settings);
        }

        /// <summary>Lays the text out in the extents; with best fit, picks the largest size between min and max that fits.</summary>
        public bool Populate(string str, TextGenerationSettings settings)
        {
            var plain = Plain(str, settings);
            int size = settings.fontSize;
            if (settings.resizeTextForBestFit)
            {
                size = settings.resizeTextMinSize;
                for (int s = settings.resizeTextMaxSize; s >= settings.resizeTextMinSize; s--)
                {
                    var l = Lines(plain, s, settings);
                    bool fitsW = settings.generationExtents.x <= 0f || l.TrueForAll(x => x.Length * s * 0.5f * Scale(settings) <= settings.generationExtents.x);
                    bool fitsH = settings.generationExtents.y <= 0f || l.Count * s * settings.lineSpacing * Scale(settings) <= settings.generationExtents.y;
                    if (fitsW && fitsH) { size = s; break; }
                }
            }
            fontSizeUsedForBestFit = size;
            lineCount = Lines(plain, size, settings).Count;
            characterCount = plain.Length;
            // Always true. Only the three counts above are set here, whereas Unity's Populate also
            // builds glyph vertices and per-line data.
            return true;
        }
    }
}
