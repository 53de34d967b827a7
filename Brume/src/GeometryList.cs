using System.IO;

namespace Brume
{
	/// <summary>
	/// A clump's geometries (rwGEOMETRYLIST); nbrGeometries counts those read so far.
	/// </summary>
	public struct GeometryList
	{
		public int        geometryCount;
		public Geometry[] geometries;
		public int        nbrGeometries;

		public int read(BinaryReader br)
		{
			geometryCount = br.ReadInt32();
			geometries    = new Geometry[geometryCount];
			nbrGeometries = 0;
			return 4;
		}
	}
}
