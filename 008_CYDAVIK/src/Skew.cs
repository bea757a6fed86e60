/*
 * Mesh effect that bends a UI quad by moving its four vertices vertically per side. It then scales
 * their texture coordinates by factors taken from where the quad's diagonals cross. SetSkew and
 * SetIncrement store the values and force a rebuild so ModifyMesh applies them.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skew : BaseMeshEffect 
{
	private RectTransform m_rectTransform;
	private float m_skewLeft;
	private float m_skewRight;
	private float m_incLeft;
	private float m_incRight;

	/// <summary>
	/// Reads vertices 0 to 3, so the mesh must hold at least four. From the fields used, 0 and 1
	/// form the left edge and 2 and 3 the right edge.
	/// </summary>
	public override void ModifyMesh( VertexHelper vertexHelper )
	{
		UIVertex vert0 = new UIVertex();
		UIVertex vert1 = new UIVertex();
		UIVertex vert2 = new UIVertex();
		UIVertex vert3 = new UIVertex();

		vertexHelper.PopulateUIVertex( ref vert0, 0 );
		vertexHelper.PopulateUIVertex( ref vert1, 1 );
		vertexHelper.PopulateUIVertex( ref vert2, 2 );
		vertexHelper.PopulateUIVertex( ref vert3, 3 );

		// Skew moves a whole edge up or down; the increment lowers the first vertex of the edge
		// and raises the second by the same amount.
		vert0.position = new Vector3( vert0.position.x, vert0.position.y + m_skewLeft - m_incLeft, vert0.position.z );
		vert1.position = new Vector3( vert1.position.x, vert1.position.y + m_skewLeft + m_incLeft, vert1.position.z );
		vert2.position = new Vector3( vert2.position.x, vert2.position.y + m_skewRight + m_incRight, vert2.position.z );
		vert3.position = new Vector3( vert3.position.x, vert3.position.y + m_skewRight - m_incRight, vert3.position.z );

		// Crossing point of diagonals 0-2 and 1-3, used to weight each corner.
		Vector2 intersection = GetIntersection( vert0.position, vert2.position, vert1.position, vert3.position );

		float dist0 = GetDistance( vert0.position, intersection );
		float dist1 = GetDistance( vert1.position, intersection );
		float dist2 = GetDistance( vert2.position, intersection );
		float dist3 = GetDistance( vert3.position, intersection );

		// Each factor is the full diagonal over the opposite part. In a rectangle the diagonals
		// bisect each other, so every factor is 2.
		float factor0 = ( dist0 + dist2 ) / dist2;
		float factor1 = ( dist1 + dist3 ) / dist3;
		float factor2 = ( dist2 + dist0 ) / dist0;
		float factor3 = ( dist3 + dist1 ) / dist1;

		vert0.uv0 *= factor0;
		vert1.uv0 *= factor1;
		vert2.uv0 *= factor2;
		vert3.uv0 *= factor3;

		// uv1.x keeps the same factor, so dividing uv0 by it returns the unscaled coordinate.
		vert0.uv1 = new Vector2( factor0, 0 );
		vert1.uv1 = new Vector2( factor1, 0 );
		vert2.uv1 = new Vector2( factor2, 0 );
		vert3.uv1 = new Vector2( factor3, 0 );

		vertexHelper.SetUIVertex( vert0, 0 );
		vertexHelper.SetUIVertex( vert1, 1 );
		vertexHelper.SetUIVertex( vert2, 2 );
		vertexHelper.SetUIVertex( vert3, 3 );
	}

	public void SetSkew( float left, float right )
	{
		m_skewLeft = left;
		m_skewRight = right;
		
		ForceChange();
	}

	public void SetIncrement( float left, float right )
	{
		m_incLeft = left;
		m_incRight = right;

		ForceChange();
	}

	/// <summary>
	/// Line-line intersection from the determinant form. d is zero for parallel lines, which makes
	/// the division yield infinity or NaN.
	/// </summary>
	private Vector2 GetIntersection( Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4 )
	{
		float d = ( p1.x - p2.x ) * ( p3.y - p4.y ) - ( p1.y - p2.y ) * ( p3.x - p4.x );
		float x = ( ( p1.x * p2.y - p1.y * p2.x ) * ( p3.x - p4.x ) - ( p1.x - p2.x ) * ( p3.x * p4.y - p3.y * p4.x ) ) / d;
		float y = ( ( p1.x * p2.y - p1.y * p2.x ) * ( p3.y - p4.y ) - ( p1.y - p2.y ) * ( p3.x * p4.y - p3.y * p4.x ) ) / d;
		return new Vector2( x, y );
	}

	private float GetDistance( Vector2 p1, Vector2 p2 )
	{
		return Mathf.Sqrt( ( p1.x - p2.x ) * ( p1.x - p2.x ) + ( p1.y - p2.y ) * (p1.y - p2.y ) );
	}

	/// <summary>
	/// Caches the RectTransform on first use. Setting a different size and then the saved one
	/// leaves the final size unchanged but marks the transform as changed, prompting a mesh rebuild
	/// that runs ModifyMesh again.
	/// </summary>
	private void ForceChange()
	{
		if( m_rectTransform == null )
		{
			m_rectTransform = gameObject.GetComponent<RectTransform>();
		}

		Vector2 size = m_rectTransform.sizeDelta;
		
		m_rectTransform.sizeDelta = new Vector2( 1, 1 );
		m_rectTransform.sizeDelta = size;
	}
}
