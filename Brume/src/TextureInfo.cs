using System.IO;

namespace Brume
{
	/// <summary>
	/// A texture of a material (rwTEXTURE): filtering flags, then the texture and mask names read
	/// from the two string sections that follow.
	/// </summary>
	public struct TextureInfo
	{
		public ushort TextureFilterModeFlags;
		public ushort hasAlpha;
		public string texName;
		public string maskName;

		public int read(BinaryReader br)
		{
			TextureFilterModeFlags = br.ReadUInt16();
			hasAlpha               = br.ReadUInt16();
			return 4;
		}
	}
}
