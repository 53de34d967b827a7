using System.IO;

namespace Brume
{
	/// <summary>
	/// Bounding sphere of a geometry's morph target, and whether positions and normals follow.
	/// </summary>
	public struct BoundingInfo
	{
		public float BoundingSphereX;
		public float BoundingSphereY;
		public float BoundingSphereZ;
		public float BoundingSphereRadius;
		public int   HasPosition;
		public int   HasNormals;

		public int read(BinaryReader br)
		{
			BoundingSphereX      = br.ReadSingle();
			BoundingSphereY      = br.ReadSingle();
			BoundingSphereZ      = br.ReadSingle();
			BoundingSphereRadius = br.ReadSingle();
			HasPosition          = br.ReadInt32();
			HasNormals           = br.ReadInt32();
			return 24;
		}
	}
}
