/*
 * Declares a double-precision point and the PolyTree root node, which keeps a flat list of nodes
 * next to its child list.
 */
using System.Collections.Generic;

namespace SVGImporter.ClipperLib {
	using Path = List<IntPoint>;
	using Paths = List<List<IntPoint>>;

	public struct DoublePoint {
		public double X;
		public double Y;

		public DoublePoint(double x = 0, double y = 0) {
			this.X = x;
			this.Y = y;
		}
		public DoublePoint(DoublePoint dp) {
			this.X = dp.X;
			this.Y = dp.Y;
		}
		/// <summary>
		/// Copies the integer point's coordinates into double fields.
		/// </summary>
		public DoublePoint(IntPoint ip) {
			this.X = ip.X;
			this.Y = ip.Y;
		}
	};

	//------------------------------------------------------------------------------
	// PolyTree
	//------------------------------------------------------------------------------

	public class PolyTree : PolyNode {
		internal List<PolyNode> m_AllPolys = new List<PolyNode>();

		public PolyTree() {
		}

		~PolyTree() {
			Clear();
		}

		/// <summary>
		/// Nulls each entry of the flat list, then empties that list and the direct child list. The
		/// finalizer also calls this.
		/// </summary>
		public void Clear() {
			for (int i = 0; i < m_AllPolys.Count; i++)
				m_AllPolys[i] = null;
			m_AllPolys.Clear();
			m_Childs.Clear();
		}

		public PolyNode GetFirst() {
			if (m_Childs.Count > 0)
				return m_Childs[0];
			else
				return null;
		}

		/// <summary>
		/// Counts the flat node list, which can differ from the number of direct children.
		/// </summary>
		public int Total {
			get { return m_AllPolys.Count; }
		}
	}
}
