namespace Brume
{
	/// <summary>
	/// Textured cylinder along the Z axis: a cone mesh whose two rims have the same radius.
	/// </summary>
	public class BrumeCylinderMeshTextured : BrumeConeMeshTextured
	{
		public BrumeCylinderMeshTextured(Brume brume, string name, float radius, float height, int nbrSubdiv)
			: base(brume, name, radius, radius, height, nbrSubdiv)
		{}
	}
}
