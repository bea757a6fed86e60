// Stand-in for SVG Importer (SVGImporter, SVGImporter.ClipperLib): the SVG asset, the UI image that shows one, the frame animator,
// and the Clipper types that the first commit's ClipperLib file builds on.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SVGImporter
{
    public class SVGAsset : ScriptableObject
    {
        public string svgFile;
    }

    /// <summary>A UI graphic showing an SVG asset in its colour.</summary>
    public class SVGImage : MaskableGraphic
    {
        [SerializeField] protected SVGAsset m_VectorGraphics;
        public SVGAsset vectorGraphics { get { return m_VectorGraphics; } set { m_VectorGraphics = value; SetAllDirty(); } }
    }

    /// <summary>Shows frames[frameIndex] (clamped) on the SVGImage of its object.</summary>
    public class SVGFrameAnimator : MonoBehaviour
    {
        public SVGAsset[] frames = new SVGAsset[0];
        [SerializeField] private float m_FrameIndex;

        public float frameIndex
        {
            get { return m_FrameIndex; }
            set
            {
                m_FrameIndex = value;
                var image = GetComponent<SVGImage>();
                if (image != null && frames.Length > 0) image.vectorGraphics = frames[Mathf.Clamp(Mathf.FloorToInt(value), 0, frames.Length - 1)];
            }
        }
    }
}

namespace SVGImporter.ClipperLib
{
    public struct IntPoint
    {
        public long X;
        public long Y;
        public IntPoint(long x, long y) { X = x; Y = y; }
        public static bool operator ==(IntPoint a, IntPoint b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(IntPoint a, IntPoint b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is IntPoint p && p == this; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() << 1); }
    }

    /// <summary>A polygon of a clipping result and the polygons nested in it.</summary>
    public class PolyNode
    {
        internal PolyNode m_Parent;
        internal List<IntPoint> m_polygon = new List<IntPoint>();
        internal List<PolyNode> m_Childs = new List<PolyNode>();

        public int ChildCount { get { return m_Childs.Count; } }
        public List<IntPoint> Contour { get { return m_polygon; } }
        public List<PolyNode> Childs { get { return m_Childs; } }
        public PolyNode Parent { get { return m_Parent; } }
    }
}
