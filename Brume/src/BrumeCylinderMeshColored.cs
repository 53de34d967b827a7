using System.Drawing;

namespace Brume
{
	/// <summary>
	/// Colored cylinder along the Z axis: a cone mesh whose two rims have the same radius.
	/// </summary>
	public class BrumeCylinderMeshColored : BrumeConeMeshColored
	{
		public BrumeCylinderMeshColored(Brume brume, string name, float radius, float height, int nbrSubdiv, Color color)
			: base(brume, name, radius, radius, height, nbrSubdiv, color)
		{}
	}
}
