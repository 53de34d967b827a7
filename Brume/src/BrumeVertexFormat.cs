namespace Brume
{
	/// <summary>
	/// Marker of the vertex structures (Brume3D.cs) that meshes hand to the graphic API.
	/// </summary>
	public interface BrumeVertexFormat
	{
	}
}
