using System.IO;

namespace Brume
{
	/// <summary>
	/// Position of one vertex.
	/// </summary>
	public struct VertexInfo
	{
		public float X;
		public float Y;
		public float Z;

		public int read(BinaryReader br)
		{
			X = br.ReadSingle();
			Y = br.ReadSingle();
			Z = br.ReadSingle();
			return 12;
		}
	}
}
