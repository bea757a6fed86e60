/*
 * Draws a UI graphic from any Mesh instead of a quad. OnPopulateMesh scales and offsets each mesh
 * vertex into the RectTransform and tints it with the graphic color and any vertex colors. For a
 * packed sprite it also remaps the mesh UVs into the sprite's atlas region. With no mesh it emits
 * a plain rectangle, and SetNativeSize and SetPivot fit the rect to the mesh bounds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Mesh Image", 24)]
[ExecuteInEditMode]
public class MeshImage : MaskableGraphic {
	
	[SerializeField] private Sprite m_sprite;
	[SerializeField] private Mesh m_mesh;
	[SerializeField] private bool m_preserveAspect;
	
	private	UIVertex[] m_vertexStream;
	private bool m_painted;
	private Rect m_spriteUVRect;
	
	#region implemented abstract members of MaskableGraphic
	/// <summary>
	/// Uses the sprite's texture first, then the material's main texture, then the shared white
	/// texture.
	/// </summary>
	public override Texture mainTexture {
		get {
			if (m_sprite == null)
			{
				if (material != null && material.mainTexture != null)
				{
					return material.mainTexture;
				}
				return s_WhiteTexture;
			}
			return m_sprite.texture;
		}
	}
	
	#endregion
	
	public void SetSprite( Sprite sprite ) {
		// Disabling and re-enabling runs OnDisable and OnEnable, which marks the graphic dirty so
		// it is rebuilt with the new sprite.
		this.enabled = false;
		m_sprite = sprite;
		this.enabled = true;
	}

	protected override void OnPopulateMesh (VertexHelper vh)
	{
		// Clear the vertex helper before populating it for this run:
		vh.Clear( );
		
		// The atlas UV rect must exist before the vertices, since SetVertex reads it for packed
		// sprites.
		if ( m_sprite != null && m_sprite.packed == true )
		{
			SetSpriteUVRect();
		}
		if ( m_mesh != null )
		{
			// The mesh must supply normals and uvs for every vertex, since SetVertex reads both by
			// vertex index.
			m_vertexStream = new UIVertex[m_mesh.vertices.Length];
			
			// Mesh vertex colors apply only when the mesh has any; otherwise each vertex takes the
			// plain graphic color.
			if ( m_mesh.colors32.Length > 0 ) {
				m_painted = true;
			} else {
				m_painted = false;
			}
			
			for ( int i = 0; i < m_mesh.vertices.Length; i++ ) {
				SetVertex( i );
			}
			
			vh.AddUIVertexStream( new List<UIVertex>( m_vertexStream ), new List<int>( m_mesh.triangles ) );	
		}
		else
		{
			
			GenerateFallback(vh);
		}
	}
	
	public override void SetNativeSize ()
	{
		if ( m_mesh != null ) {
			this.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
			this.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
			// The bounds size converts to a Vector2, so the rect takes the mesh's x and y extent
			// and drops z.
			this.rectTransform.sizeDelta = m_mesh.bounds.size;
		} else {
			Debug.LogError( "NO MESH REFERENCE ASSIGNED" );
		}
	}
	/// <summary>
	/// Sets the pivot of the rect transform to be central to the mesh's bounds. This is useful for pivoting
	/// scaling animations on.
	/// </summary>
	public void SetPivot()
	{
		if ( m_mesh != null ) {
			Vector2 newPivot = Vector2.zero;
			// Bounds center (1, 0) with size (4, 2) gives pivot (0.25, 0.5).
			newPivot.x = 0.5f - (m_mesh.bounds.center.x / m_mesh.bounds.size.x);
			newPivot.y = 0.5f - (m_mesh.bounds.center.y / m_mesh.bounds.size.y);
			this.rectTransform.pivot = newPivot;
		} else {
			Debug.LogError( "NO MESH REFERENCE ASSIGNED" );
		}
	}
	
	/// <summary>
	/// Sets the vertex's position and colour.
	/// </summary>
	private void SetVertex( int i ) {
		//compute the scale of this rect relative to the mesh bounds
		Vector3 scale = Vector3.one;
		if ( m_preserveAspect ) {
			// Preserved aspect uses one factor on all axes, taken from width when the rect is
			// relatively narrower; a 100 by 200 rect and a 2 by 2 mesh give 0.5 ≤ 1, so every axis
			// scales by 50.
			if ( (this.rectTransform.rect.width/this.rectTransform.rect.height) <= (m_mesh.bounds.size.x/m_mesh.bounds.size.y) ) {
				scale.x = this.rectTransform.rect.width /m_mesh.bounds.size.x;
				scale.y = this.rectTransform.rect.width /m_mesh.bounds.size.x;
				scale.z = scale.x;
			} else {
				scale.x = this.rectTransform.rect.height /m_mesh.bounds.size.y;
				scale.y = this.rectTransform.rect.height /m_mesh.bounds.size.y;
				scale.z = scale.y;
			}
		} else {
			scale.x = this.rectTransform.rect.width /m_mesh.bounds.size.x;
			scale.y = this.rectTransform.rect.height /m_mesh.bounds.size.y;
			if ( scale.x <= scale.y ) {
				scale.z = scale.x;
			} else {
				scale.z = scale.y;
			}
		}
		Vector2 offset;
		// Places the scaled bounds center on the rect center, measured from the pivot; with pivot
		// 0.5 and bounds centered at the origin the offset is zero.
		offset.x = (this.rectTransform.rect.width * 0.5f) - (this.rectTransform.rect.width * this.rectTransform.pivot.x) - (m_mesh.bounds.center.x * scale.x);
		offset.y = (this.rectTransform.rect.height * 0.5f) - (this.rectTransform.rect.height * this.rectTransform.pivot.y) - (m_mesh.bounds.center.y * scale.y);
		m_vertexStream[i].position.x = (m_mesh.vertices[i].x * scale.x) + offset.x;
		m_vertexStream[i].position.y = (m_mesh.vertices[i].y * scale.y) + offset.y;
		m_vertexStream[i].position.z = (m_mesh.vertices[i].z * scale.z);
		if ( m_painted == true ) {
			m_vertexStream[i].color = ( Color32 )( color * m_mesh.colors32[i] );
		} else {
			m_vertexStream[i].color = ( Color32 )color;
		}
		m_vertexStream[i].normal = m_mesh.normals[i];
		
		if ( m_sprite != null && m_sprite.packed == true )
		{
			// With xMin 0.25 and xMax 0.75, mesh u 0.5 maps to 0.5 and u 1 maps to 0.75 in the
			// atlas.
			m_vertexStream[i].uv0.x = m_mesh.uv[i].x * (m_spriteUVRect.xMax - m_spriteUVRect.xMin)+ m_spriteUVRect.xMin;
			m_vertexStream[i].uv0.y = m_mesh.uv[i].y * (m_spriteUVRect.yMax - m_spriteUVRect.yMin)+ m_spriteUVRect.yMin;
		}
		else {
			m_vertexStream[i].uv0 = m_mesh.uv[i];
		}
	}
	
	private void SetSpriteUVRect()
	{
		// Min starts at 1 and max at 0, so the first sprite UV replaces both when the UVs lie
		// within 0 to 1.
		float x0 = 1f, x1 = 0f, y0 = 1f, y1 = 0f;
		
		for (int i = 0; i < m_sprite.vertices.Length; i++)
		{
			if (m_sprite.uv[i].x < x0) { x0 = m_sprite.uv[i].x; }
			if (m_sprite.uv[i].x > x1) { x1 = m_sprite.uv[i].x; }
			if (m_sprite.uv[i].y < y0) { y0 = m_sprite.uv[i].y; }
			if (m_sprite.uv[i].y > y1) { y1 = m_sprite.uv[i].y; }
		}
		
		m_spriteUVRect.xMin = x0;
		m_spriteUVRect.xMax = x1;
		m_spriteUVRect.yMin = y0;
		m_spriteUVRect.yMax = y1;
	}
	
	/// <summary>
	/// Fallback method for creating a rect mesh - used if the required mesh has not been defined on this instance.
	/// </summary>
	/// <param name="vh">Vh.</param>
	private void GenerateFallback( VertexHelper vh ) {
		Vector2 v0;
		Vector2 v1;
		// Corners are measured from the pivot; a 100 by 50 rect with pivot (0.5, 0.5) gives v0
		// (-50, -25) and v1 (50, 25).
		v0.x = ( Vector2.zero.x - rectTransform.pivot.x ) * rectTransform.rect.width;
		v0.y = ( Vector2.zero.y - rectTransform.pivot.y ) * rectTransform.rect.height;
		v1.x = ( Vector2.one.x - rectTransform.pivot.x ) * rectTransform.rect.width;
		v1.y = ( Vector2.one.y - rectTransform.pivot.y ) * rectTransform.rect.height;
		
		// Vertices run bottom-left, top-left, top-right, bottom-right with matching UV corners,
		// and triangles 0-1-2 and 2-3-0 cover the quad.
		vh.AddVert( v0, color, Vector2.zero );
		vh.AddVert( new Vector2( v0.x, v1.y ), color, Vector2.up );
		vh.AddVert( v1, color, Vector2.one );
		vh.AddVert( new Vector2( v1.x, v0.y ), color, Vector2.right );
		vh.AddTriangle ( 0, 1, 2 );
		vh.AddTriangle ( 2, 3, 0 );
	}
}
