using System.IO;

namespace Brume
{
	/// <summary>
	/// A geometry's materials (rwMATERIALLIST); nbrMaterials counts those read so far.
	/// Material is nested (Material.cs) so it does not hide Direct3D's Material in namespace Brume.
	/// </summary>
	public partial struct MaterialList
	{
		public int        materialCount;
		public Material[] materials;
		public int        nbrMaterials;

		/// <summary>
		/// Reads the material count and one index per material (-1 for a material defined here).
		/// </summary>
		public int read(BinaryReader br)
		{
			materialCount = br.ReadInt32();
			materials     = new Material[materialCount];
			nbrMaterials  = 0;
			for (int i = 0; i < materialCount; i++)
				br.ReadInt32();
			return 4 + 4 * materialCount;
		}
	}
}
