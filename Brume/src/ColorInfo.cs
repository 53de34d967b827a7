using System.IO;

namespace Brume
{
	/// <summary>
	/// Prelit colour of one vertex.
	/// </summary>
	public struct ColorInfo
	{
		public byte red;
		public byte green;
		public byte blue;
		public byte alpha;

		public int read(BinaryReader br)
		{
			red   = br.ReadByte();
			green = br.ReadByte();
			blue  = br.ReadByte();
			alpha = br.ReadByte();
			return 4;
		}
	}
}
