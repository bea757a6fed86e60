// Stand-in for the Unity engine: plain rendering — Graphics (Blit/DrawTexture copy pixels), GL (matrix state, Clear), Sprite,
// Material/Shader (values kept in dictionaries), Mesh, the renderers and Camera (sizes, coordinate conversions).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
    public enum SpritePackingMode { Tight = 0, Rectangle = 1 }
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public static partial class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, null, -1);
        public static void Blit(Texture source, RenderTexture dest, Material mat) => Blit(source, dest, mat, -1);
        public static void Blit(Texture source, Material mat) => Blit(source, null, mat, -1);
        public static void Blit(Texture source, Material mat, int pass) => Blit(source, null, mat, pass);
        /// <summary>
        /// scale and offset are ignored, and the whole source is stretched over dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Vector2 scale, Vector2 offset) => Blit(source, dest, null, -1);
        /// <summary>Copies the source's pixels (scaled) into dest, or the screen when dest is null; the material's shader is not run. dest becomes the active RenderTexture.</summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            Texture target = (Texture)dest ?? Screen.Buffer;
            if (source != null && target.m_Width > 0 && target.m_Height > 0) target.m_Pixels = source.Resampled(target.m_Width, target.m_Height);
            RenderTexture.active = dest;
        }
        /// <summary>
        /// The source is resampled to dst's size, whereas Unity copies only between textures of
        /// matching size.
        /// </summary>
        public static void CopyTexture(Texture src, Texture dst) { if (src != null && dst != null) dst.m_Pixels = src.Resampled(dst.m_Width, dst.m_Height); }

        public static void DrawTexture(Rect screenRect, Texture texture) => DrawTexture(screenRect, texture, new Rect(0, 0, 1, 1), 0, 0, 0, 0, new Color(0.5f, 0.5f, 0.5f, 0.5f), null, -1);
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) => DrawTexture(screenRect, texture, new Rect(0, 0, 1, 1), 0, 0, 0, 0, new Color(0.5f, 0.5f, 0.5f, 0.5f), mat, -1);
        public static void DrawTexture(Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
            => DrawTexture(screenRect, texture, new Rect(0, 0, 1, 1), leftBorder, rightBorder, topBorder, bottomBorder, new Color(0.5f, 0.5f, 0.5f, 0.5f), null, -1);
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
            => DrawTexture(screenRect, texture, sourceRect, leftBorder, rightBorder, topBorder, bottomBorder, new Color(0.5f, 0.5f, 0.5f, 0.5f), null, -1);
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color)
            => DrawTexture(screenRect, texture, sourceRect, leftBorder, rightBorder, topBorder, bottomBorder, color, null, -1);
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color, Material mat)
            => DrawTexture(screenRect, texture, sourceRect, leftBorder, rightBorder, topBorder, bottomBorder, color, mat, -1);
        /// <summary>Draws the texture into the active RenderTexture (or the screen) through GL's current pixel matrix, tinted by 2*color
        /// (0.5 grey is neutral, as in Unity) and alpha-blended over what is there. Borders are ignored.</summary>
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color, Material mat, int pass)
        {
            if (texture == null) return;
            Texture target = (Texture)RenderTexture.active ?? Screen.Buffer;
            int W = target.m_Width, H = target.m_Height;
            if (W <= 0 || H <= 0) return;
            Rect m = GL.s_Matrix;
            // matrix: x from m.xMin (left) to m.xMax (right) over 0..W; y from m.yMin (bottom) to m.yMax (top) over 0..H
            float px0 = (screenRect.xMin - m.xMin) / (m.xMax - m.xMin) * W, px1 = (screenRect.xMax - m.xMin) / (m.xMax - m.xMin) * W;
            float py0 = (screenRect.yMin - m.yMin) / (m.yMax - m.yMin) * H, py1 = (screenRect.yMax - m.yMin) / (m.yMax - m.yMin) * H;
            float left = Math.Min(px0, px1), right = Math.Max(px0, px1), bottom = Math.Min(py0, py1), top = Math.Max(py0, py1);
            Color tint = color * 2f;
            var dst = target.Pixels;
            for (int y = Math.Max(0, (int)Math.Floor(bottom)); y < Math.Min(H, (int)Math.Ceiling(top)); y++)
            {
                float cy = y + 0.5f; if (cy < bottom || cy >= top) continue;
                // as in Unity, the rect's yMin edge gets the top of the source (upright under a y-down pixel matrix)
                float v = sourceRect.yMax - (cy - py0) / (py1 - py0) * sourceRect.height;
                for (int x = Math.Max(0, (int)Math.Floor(left)); x < Math.Min(W, (int)Math.Ceiling(right)); x++)
                {
                    float cx = x + 0.5f; if (cx < left || cx >= right) continue;
                    float u = sourceRect.x + (cx - left) / (right - left) * sourceRect.width;
                    Color s = texture.Sample(u, v) * tint;
                    s.a = Mathf.Clamp01(s.a);
                    Color d = dst[x + y * W];
                    dst[x + y * W] = s * s.a + d * (1f - s.a);
                }
            }
        }
    }

    public static partial class GL
    {
        public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1, LINE_STRIP = 2;
        /// <summary>The current 2D projection: xMin = left, xMax = right, yMin = bottom, yMax = top.</summary>
        internal static Rect s_Matrix = DefaultMatrix();
        static readonly Stack<Rect> s_Stack = new Stack<Rect>();
        static Rect DefaultMatrix()
        {
            Texture t = (Texture)RenderTexture.active ?? Screen.Buffer;
            return Rect.MinMaxRect(0, t.m_Height, t.m_Width, 0);
        }
        public static bool sRGBWrite { get; set; }
        public static bool invertCulling { get; set; }
        public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;
        public static void PushMatrix() => s_Stack.Push(s_Matrix);
        public static void PopMatrix() => s_Matrix = s_Stack.Count > 0 ? s_Stack.Pop() : DefaultMatrix();
        public static void LoadOrtho() => s_Matrix = Rect.MinMaxRect(0, 0, 1, 1);
        public static void LoadPixelMatrix() { Texture t = (Texture)RenderTexture.active ?? Screen.Buffer; s_Matrix = Rect.MinMaxRect(0, 0, t.m_Width, t.m_Height); }
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) => s_Matrix = Rect.MinMaxRect(left, bottom, right, top);
        public static void LoadIdentity() { }
        public static void LoadProjectionMatrix(Matrix4x4 mat) { }
        public static void MultMatrix(Matrix4x4 m) { }
        public static void Viewport(Rect pixelRect) { }
        /// <summary>
        /// Begin, End and the vertex calls below draw nothing, unlike Unity, which draws these
        /// primitives in immediate mode. The Matrix4x4 calls above also leave s_Matrix as it is.
        /// </summary>
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void TexCoord(Vector3 v) { }
        public static void TexCoord2(float x, float y) { }
        public static void Color(Color c) { }
        public static void Flush() { }
        public static void IssuePluginEvent(IntPtr callback, int eventID) { }
        /// <summary>Fills the active RenderTexture (or the screen) with the colour when clearColor is set.</summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) => Clear(clearDepth, clearColor, backgroundColor, 1f);
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth)
        {
            // Nothing holds depth here, so clearDepth and depth are ignored.
            if (!clearColor) return;
            Texture t = (Texture)RenderTexture.active ?? Screen.Buffer;
            var p = t.Pixels; Color32 c = backgroundColor;
            for (int i = 0; i < p.Length; i++) p[i] = c;
        }
        public static void ClearWithSkybox(bool clearDepth, Camera camera) { }
    }

    public sealed partial class Sprite : Object
    {
        Texture2D m_Texture; Rect m_Rect; Vector2 m_Pivot; float m_PPU = 100f; Vector4 m_Border;
        Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero, false);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero, false);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero, false);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero, false);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, border, false);
        /// <summary>As in Unity: null texture gives null; a rect outside the texture throws; pivot is given normalized and kept in pixels.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border, bool generateFallbackPhysicsShape)
        {
            if (texture == null) return null;
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
                throw new ArgumentException("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), m_PPU = pixelsPerUnit, m_Border = border };
        }
        internal static Sprite Blank() { var t = new Texture2D(4, 4) { name = "" }; return new Sprite { m_Texture = t, m_Rect = new Rect(0, 0, 4, 4), m_Pivot = new Vector2(2, 2) }; }
        public Texture2D texture => m_Texture;
        public Texture2D associatedAlphaSplitTexture => null;
        public Rect rect => m_Rect;
        public Rect textureRect => m_Rect;
        public Vector2 textureRectOffset => Vector2.zero;
        public Vector2 pivot => m_Pivot;
        public float pixelsPerUnit => m_PPU;
        public Vector4 border => m_Border;
        public bool packed => false;
        public Bounds bounds => new Bounds(new Vector3((m_Rect.width / 2f - m_Pivot.x) / m_PPU, (m_Rect.height / 2f - m_Pivot.y) / m_PPU, 0f), new Vector3(m_Rect.width / m_PPU, m_Rect.height / m_PPU, 0.2f));
        /// <summary>
        /// Always the four corners of the full rect whatever meshType was given, unlike Unity,
        /// whose Tight mesh follows the sprite's opaque outline.
        /// </summary>
        public Vector2[] vertices => new[] { Vector2.zero, new Vector2(m_Rect.width, 0), new Vector2(0, m_Rect.height), m_Rect.size }.Select(v => (v - m_Pivot) / m_PPU).ToArray();
        public ushort[] triangles => new ushort[] { 0, 3, 1, 0, 2, 3 };
        public Vector2[] uv
        {
            get
            {
                float w = Math.Max(1, m_Texture.width), h = Math.Max(1, m_Texture.height);
                return new[] { new Vector2(m_Rect.xMin / w, m_Rect.yMin / h), new Vector2(m_Rect.xMax / w, m_Rect.yMin / h), new Vector2(m_Rect.xMin / w, m_Rect.yMax / h), new Vector2(m_Rect.xMax / w, m_Rect.yMax / h) };
            }
        }
    }

    public partial class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();
        Shader() { }
        /// <summary>Every shader name is found (the app's shaders live in its build); the same name gives the same Shader.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!s_Shaders.TryGetValue(name, out Shader s) || !s) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
        internal static Shader Blank() => new Shader { name = "" };
        public static int PropertyToID(string name) { lock (s_Ids) { if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1; return id; } }
        internal static string IdToName(int id) { lock (s_Ids) return s_Ids.FirstOrDefault(k => k.Value == id).Key ?? id.ToString(); }
        /// <summary>
        /// Every shader reports support and queue 2000, unlike Unity, which takes both from the
        /// shader.
        /// </summary>
        public bool isSupported => true;
        public int renderQueue => 2000;
        public int maximumLOD { get; set; } = 600;
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
        public static void EnableKeyword(string keyword) => s_Globals["kw:" + keyword] = true;
        public static void DisableKeyword(string keyword) => s_Globals.Remove("kw:" + keyword);
        public static bool IsKeywordEnabled(string keyword) => s_Globals.ContainsKey("kw:" + keyword);
        public static void SetGlobalFloat(string name, float value) => s_Globals[name] = value;
        public static void SetGlobalFloat(int id, float value) => s_Globals[IdToName(id)] = value;
        public static float GetGlobalFloat(string name) => s_Globals.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public static void SetGlobalColor(string name, Color value) => s_Globals[name] = value;
        public static void SetGlobalVector(string name, Vector4 value) => s_Globals[name] = value;
        public static void SetGlobalTexture(string name, Texture value) => s_Globals[name] = value;
        public static void SetGlobalInt(string name, int value) => s_Globals[name] = (float)value;
        public static void SetGlobalMatrix(string name, Matrix4x4 value) => s_Globals[name] = value;
        public static void WarmupAllShaders() { }
    }

    public partial class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; name = shader ? shader.name : ""; }
        public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; renderQueue = source.renderQueue; }
        /// <summary>
        /// contents is ignored and a Shader found by a fixed name is used, unlike Unity, which
        /// builds the shader from the text.
        /// </summary>
        public Material(string contents) { shader = Shader.Find("Hidden/Stand-in"); }
        internal static Material Blank() => new Material(Shader.Blank()) { name = "" };
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        /// <summary>
        /// Always 1, unlike Unity, which counts the shader's passes.
        /// </summary>
        public int passCount => 1;
        public bool enableInstancing { get; set; }
        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public string[] shaderKeywords { get => m_Keywords.ToArray(); set { m_Keywords.Clear(); if (value != null) foreach (var k in value) m_Keywords.Add(k); } }

        T Get<T>(string name, T fallback) => m_Values.TryGetValue(name, out object v) && v is T t ? t : fallback;
        static string N(int id) => Shader.IdToName(id);
        /// <summary>A property is known once set, or when it is one of the common built-in names.</summary>
        public bool HasProperty(string name) => m_Values.ContainsKey(name) || name == "_Color" || name == "_MainTex";
        public bool HasProperty(int nameID) => HasProperty(N(nameID));
        public void SetFloat(string name, float value) => m_Values[name] = value;
        public void SetFloat(int nameID, float value) => SetFloat(N(nameID), value);
        public float GetFloat(string name) => m_Values.TryGetValue(name, out object v) ? (v is float f ? f : v is int i ? i : 0f) : 0f;
        public float GetFloat(int nameID) => GetFloat(N(nameID));
        public void SetInt(string name, int value) => m_Values[name] = (float)value;
        public void SetInt(int nameID, int value) => SetInt(N(nameID), value);
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int nameID) => GetInt(N(nameID));
        public void SetInteger(string name, int value) => SetInt(name, value);
        public int GetInteger(string name) => GetInt(name);
        public void SetColor(string name, Color value) => m_Values[name] = value;
        public void SetColor(int nameID, Color value) => SetColor(N(nameID), value);
        public Color GetColor(string name) => m_Values.TryGetValue(name, out object v) && v is Color c ? c : (name == "_Color" ? Color.white : Color.clear);
        public Color GetColor(int nameID) => GetColor(N(nameID));
        public void SetVector(string name, Vector4 value) => m_Values[name] = value;
        public void SetVector(int nameID, Vector4 value) => SetVector(N(nameID), value);
        public Vector4 GetVector(string name) => m_Values.TryGetValue(name, out object v) ? (v is Vector4 x ? x : v is Color c ? (Vector4)c : Vector4.zero) : Vector4.zero;
        public Vector4 GetVector(int nameID) => GetVector(N(nameID));
        public void SetMatrix(string name, Matrix4x4 value) => m_Values[name] = value;
        public void SetMatrix(int nameID, Matrix4x4 value) => SetMatrix(N(nameID), value);
        public Matrix4x4 GetMatrix(string name) => Get(name, Matrix4x4.identity);
        public void SetFloatArray(string name, float[] values) => m_Values[name] = values;
        public void SetColorArray(string name, Color[] values) => m_Values[name] = values;
        public void SetVectorArray(string name, Vector4[] values) => m_Values[name] = values;
        public void SetTexture(string name, Texture value) => m_Values[name] = value;
        public void SetTexture(int nameID, Texture value) => SetTexture(N(nameID), value);
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public Texture GetTexture(int nameID) => GetTexture(N(nameID));
        public void SetTextureOffset(string name, Vector2 value) => m_Values[name + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => m_Values[name + "_ST.scale"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST.scale", Vector2.one);
        /// <summary>
        /// Only texture properties that were set are listed, unlike Unity, which lists every
        /// texture property the shader declares.
        /// </summary>
        public string[] GetTexturePropertyNames() => m_Values.Where(k => k.Value is Texture).Select(k => k.Key).ToArray();
        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);
        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) return;
            foreach (var kv in mat.m_Values) m_Values[kv.Key] = kv.Value;
            m_Keywords.Clear(); foreach (var k in mat.m_Keywords) m_Keywords.Add(k);
        }
        public void Lerp(Material start, Material end, float t)
        {
            foreach (var kv in end.m_Values)
            {
                start.m_Values.TryGetValue(kv.Key, out object a);
                if (a is float fa && kv.Value is float fb) m_Values[kv.Key] = Mathf.Lerp(fa, fb, t);
                else if (a is Color ca && kv.Value is Color cb) m_Values[kv.Key] = Color.Lerp(ca, cb, t);
                else m_Values[kv.Key] = kv.Value;
            }
        }
        /// <summary>
        /// SetPass always reports success. GetTag never reads the shader, so it gives an empty
        /// string or defaultValue, whereas Unity returns the tag the shader declares.
        /// </summary>
        public bool SetPass(int pass) => true;
        public string GetTag(string tag, bool searchFallbacks) => "";
        public string GetTag(string tag, bool searchFallbacks, string defaultValue) => defaultValue;
    }
    [Flags] public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4, AnyEmissive = 3 }

    public sealed partial class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0]; int[] m_Triangles = new int[0];
        public Mesh() { }
        public string indexFormatName => "UInt16";
        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = value ?? new Vector3[0]; RecalculateBounds(); } }
        public int vertexCount => m_Vertices.Length;
        public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = value ?? new int[0]; }
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get => colors.Select(c => (Color32)c).ToArray(); set => colors = value.Select(c => (Color)c).ToArray(); }
        public Bounds bounds { get; set; }
        public int subMeshCount { get; set; } = 1;
        public bool isReadable => true;
        public void Clear() => Clear(true);
        public void Clear(bool keepVertexLayout) { m_Vertices = new Vector3[0]; m_Triangles = new int[0]; normals = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; tangents = new Vector4[0]; bounds = default; }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default; return; }
            Vector3 mn = m_Vertices[0], mx = m_Vertices[0];
            foreach (var v in m_Vertices) { mn = Vector3.Min(mn, v); mx = Vector3.Max(mx, v); }
            var b = new Bounds(); b.SetMinMax(mn, mx); bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }
        /// <summary>
        /// Tangents are not computed and keep whatever was last assigned.
        /// </summary>
        public void RecalculateTangents() { }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
        public void Optimize() { }
        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void SetNormals(List<Vector3> inNormals) => normals = inNormals.ToArray();
        public void SetColors(List<Color> inColors) => colors = inColors.ToArray();
        public void SetColors(List<Color32> inColors) => colors32 = inColors.ToArray();
        /// <summary>
        /// Every channel but 0 writes uv2, so channels 2 and up overwrite channel 1, unlike Unity,
        /// which keeps eight channels.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else uv2 = uvs.ToArray(); }
        /// <summary>
        /// submesh is ignored here and in the calls below, so one index list serves every submesh,
        /// unlike Unity, which keeps one per submesh. SetIndices also ignores topology.
        /// </summary>
        public void SetTriangles(int[] tris, int submesh) => triangles = tris;
        public void SetTriangles(List<int> tris, int submesh) => triangles = tris.ToArray();
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) => triangles = indices;
        public int[] GetTriangles(int submesh) => triangles;
        public int[] GetIndices(int submesh) => triangles;
        public void GetVertices(List<Vector3> list) { list.Clear(); list.AddRange(m_Vertices); }
    }
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public sealed partial class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>As in Unity, reading mesh gives this filter its own copy of the shared mesh.</summary>
        public Mesh mesh
        {
            get { if (m_Own == null) { m_Own = sharedMesh != null ? (Mesh)Instantiate(sharedMesh) : new Mesh(); sharedMesh = m_Own; } return m_Own; }
            set { m_Own = value; sharedMesh = value; }
        }
        Mesh m_Own;
    }

    public partial class Renderer : Component
    {
        Material[] m_Shared = new Material[0]; bool m_OwnMaterials;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// True whenever enabled and active, unlike Unity, where some camera must also be rendering
        /// this renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int rendererPriority { get; set; }
        public bool receiveShadows { get; set; } = true;
        public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        /// <summary>
        /// A zero-size box at the transform's position, unlike Unity, which bounds the rendered
        /// geometry in world space.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform ? transform.position : Vector3.zero, Vector3.zero);
        public Material sharedMaterial { get => m_Shared.Length > 0 ? m_Shared[0] : null; set { m_Shared = new[] { value }; m_OwnMaterials = false; } }
        public Material[] sharedMaterials { get => (Material[])m_Shared.Clone(); set { m_Shared = value ?? new Material[0]; m_OwnMaterials = false; } }
        /// <summary>As in Unity, reading material gives this renderer its own copy of the shared material.</summary>
        public Material material { get => materials.FirstOrDefault(); set => sharedMaterial = value; }
        public Material[] materials
        {
            get
            {
                if (!m_OwnMaterials) { m_Shared = m_Shared.Select(m => m != null ? new Material(m) { name = m.name + " (Instance)" } : null).ToArray(); m_OwnMaterials = true; }
                return (Material[])m_Shared.Clone();
            }
            set { m_Shared = value ?? new Material[0]; m_OwnMaterials = true; }
        }
    }
    public partial class MeshRenderer : Renderer { }
    public partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }
        public Bounds localBounds { get; set; }
        public float GetBlendShapeWeight(int index) => m_Weights.TryGetValue(index, out float w) ? w : 0f;
        public void SetBlendShapeWeight(int index, float value) => m_Weights[index] = value;
        readonly Dictionary<int, float> m_Weights = new Dictionary<int, float>();
        /// <summary>
        /// The shared mesh's vertices and triangles are copied as they are, without applying bones
        /// or blend shape weights, unlike Unity.
        /// </summary>
        public void BakeMesh(Mesh mesh) { if (sharedMesh != null) { mesh.vertices = sharedMesh.vertices; mesh.triangles = sharedMesh.triangles; } }
    }
    public sealed partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                // Rotation and flips are not applied, unlike Unity, which bounds the rotated
                // sprite.
                Bounds b = sprite.bounds; Vector3 s = transform ? transform.lossyScale : Vector3.one;
                return new Bounds((transform ? transform.position : Vector3.zero) + Vector3.Scale(b.center, s), Vector3.Scale(b.size, s));
            }
        }
    }
    public sealed partial class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];
        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, Math.Max(0, value)); }
        public int numPositions { get => positionCount; set => positionCount = value; }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        /// <summary>
        /// The array is replaced, so positionCount becomes positions.Length, unlike Unity, where
        /// positionCount stays and only that many positions are copied.
        /// </summary>
        public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
        public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, m_Positions.Length); Array.Copy(m_Positions, positions, n); return n; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public int numCornerVertices { get; set; }
        public int numCapVertices { get; set; }
    }

    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }
    public sealed partial class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public Color color { get; set; } = Color.white;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public float offsetZ { get; set; }
        public float tabSize { get; set; } = 4f;
        public bool richText { get; set; } = true;
    }

    public partial class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();
        static Camera() { EngineLoop.Resetting += () => { s_All.Clear(); current = null; }; }
        public Camera() { s_All.Add(this); }
        static IEnumerable<Camera> Live => s_All.Where(c => c && c.isActiveAndEnabled);
        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main => Live.FirstOrDefault(c => c.CompareTag("MainCamera"));
        public static Camera current { get; internal set; }
        public static Camera[] allCameras => Live.ToArray();
        public static int allCamerasCount => Live.Count();
        public static int GetAllCameras(Camera[] cameras) { var a = allCameras; int n = Math.Min(a.Length, cameras.Length); Array.Copy(a, cameras, n); return n; }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; } = true;
        public bool useOcclusionCulling { get; set; } = true;
        public int targetDisplay { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public TransparencySortMode transparencySortMode { get; set; }
        float? m_Aspect;
        public float aspect { get => m_Aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => m_Aspect = value; }
        public void ResetAspect() => m_Aspect = null;
        int TargetWidth => targetTexture ? targetTexture.width : Screen.width;
        int TargetHeight => targetTexture ? targetTexture.height : Screen.height;
        public Rect pixelRect
        {
            get => new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight);
            set => rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight);
        }
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;
        public Matrix4x4 projectionMatrix
        {
            get => orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
                                : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            // The setter ignores its value, so a custom projection cannot be set, unlike Unity.
            set { }
        }

        /// <summary>Half extents of the view at distance z (orthographic: the size; perspective: from the field of view).</summary>
        Vector2 HalfExtents(float z)
        {
            float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * z;
            return new Vector2(h * aspect, h);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector2 e = HalfExtents(p.z);
            Vector3 local = new Vector3((p.x * 2f - 1f) * e.x, (p.y * 2f - 1f) * e.y, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            Vector2 e = HalfExtents(local.z);
            if (e.x == 0f || e.y == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / e.x * 0.5f + 0.5f, local.y / e.y * 0.5f + 0.5f, local.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
        public Ray ViewportPointToRay(Vector3 p)
        {
            if (orthographic) { Vector3 o = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)); return new Ray(o, transform.rotation * Vector3.forward); }
            Vector3 near = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            // The ray starts at the camera's position, unlike Unity, where it starts on the near
            // plane.
            return new Ray(transform.position, near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));

        /// <summary>Plain: clears the target texture to the background colour when the flags ask for a solid colour.</summary>
        public void Render()
        {
            current = this;
            // No renderer is drawn. A camera with no target texture, or with other clear flags,
            // changes no pixels, unlike Unity, which renders the scene.
            if (clearFlags == CameraClearFlags.SolidColor && targetTexture) targetTexture.Fill(backgroundColor);
            current = null;
        }
        public void RenderWithShader(Shader shader, string replacementTag) => Render();
        public void SetReplacementShader(Shader shader, string replacementTag) { }
        public void ResetReplacementShader() { }
        public void CopyFrom(Camera other)
        {
            orthographic = other.orthographic; orthographicSize = other.orthographicSize; fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane; depth = other.depth; cullingMask = other.cullingMask; clearFlags = other.clearFlags;
            // The transform and the remaining settings, such as allowHDR and eventMask, are not
            // copied, unlike Unity, which also matches the other camera's transform.
            backgroundColor = other.backgroundColor; targetTexture = other.targetTexture; rect = other.rect;
        }
    }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2, CustomAxis = 3 }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
