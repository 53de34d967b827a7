using System.IO;

namespace Brume
{
	/// <summary>
	/// Normal of one vertex.
	/// </summary>
	public struct NormalInfo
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
