using System.IO;

namespace Brume
{
	/// <summary>
	/// One triangle, stored in the file as vertex 2, vertex 1, material index (Flags), vertex 3.
	/// </summary>
	public struct FaceInfo
	{
		public short  Vertex2;
		public short  Vertex1;
		public ushort Flags;
		public short  Vertex3;

		public int read(BinaryReader br)
		{
			Vertex2 = br.ReadInt16();
			Vertex1 = br.ReadInt16();
			Flags   = br.ReadUInt16();
			Vertex3 = br.ReadInt16();
			return 8;
		}
	}
}
