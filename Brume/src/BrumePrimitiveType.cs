namespace Brume
{
	/// <summary>
	/// Enumeration for the primitive types
	/// </summary>
	public enum BrumePrimitiveType
	{
		/// <summary>
		/// Vertex data is stored in a vertex buffer in the order: 0, 1,
		/// 2, 3, ..., n-1. Each vertex is drawn as a point, so the total
		/// number of primitives is n
		/// </summary>
		PointList,

		/// <summary>
		/// Vertex data is stored in a vertex buffer in the order: 0, 1,
		/// 2, 3, ..., n-1. Each line segment is drawn by connecting two
		/// adjacent vertices in the vertex buffer. A total of n-1 line
		/// segments are drawn
		/// </summary>
		LineList,

		/// <summary>
		/// Vertex data is stored in a vertex buffer in the order: 0, 1,
		/// 2, 3, ..., n-1. Line segments are drawn through all the
		/// vertices, connecting the current vertex with the last vertex
		/// to form the line segment. A total of n-1 line segments are
		/// drawn
		/// </summary>
		LineStrip,

		/// <summary>
		/// Vertex data is stored in a vertex buffer in the order: 0, 1,
		/// 2, 3, ..., n-1. Every three vertices are used to form a
		/// triangle where each triangle shares an edge. The triangles
		/// are drawn in the following order: 0 1 2, 2 1 3, 2 3 4, 4 3
		/// 5, 4 5 6, 6 5 7, and so on
		/// </summary>
		TriangleList,

		/// <summary>
		/// Vertex data is stored in a vertex buffer in the order: 0, 1,
		/// 2, 3, ..., n-1. Every three vertices are used to form a
		/// triangle where only one edge is shared between each
		/// triangle. If the vertices are labeled v0, v1, ..., vn-1, the
		/// triangles are drawn in the following order: v0 v1 v2, v1 v2
		/// v3, v2 v3 v4, v3 v4 v5, v4 v5 v6, ..., vn-3 vn-2 vn-1. This
		/// means that the total number of triangles drawn is n-2
		/// </summary>
		TriangleStrip,

		/// <summary>
		///  Vertex data is stored in a vertex buffer in the order: 0, 1,
		///  2, 3, ..., n-1. Every three vertices are used to form a
		///  triangle where only one edge is shared between each
		///  triangle. If the vertices are labeled v0, v1, ..., vn-1, the
		///  triangles are drawn in the following order: v0 v1 v2, v0 v2
		///  v3, v0 v3 v4, v0 v4 v5, v0 v5 v6, ..., v0 vn-3 vn-2, v0 vn-2
		///  vn-1. This means that the total number of triangles drawn is
		///  n-2
		/// </summary>
        TriangleFan
    }        
}
