using System.IO;

namespace Brume
{
	/// <summary>
	/// Texture coordinates of one vertex.
	/// </summary>
	public struct TextureMapping
	{
		public float tu;
		public float tv;

		public int read(BinaryReader br)
		{
			tu = br.ReadSingle();
			tv = br.ReadSingle();
			return 8;
		}
	}
}
