using System.IO;

namespace Brume
{
	public partial struct MaterialList
	{
		/// <summary>
		/// One material (rwMATERIAL): its colour and how many textures follow. Later versions
		/// add three lighting floats, which Dff.load skips with the rest of the section.
		/// </summary>
		public struct Material
		{
			public int           Unknown1;
			public byte          r;
			public byte          g;
			public byte          b;
			public byte          a;
			public int           Unknown2;
			public int           textureCount;
			public int           nbrTextures;
			public TextureInfo[] TextureInfos;

			public int read(BinaryReader br)
			{
				Unknown1     = br.ReadInt32();
				r            = br.ReadByte();
				g            = br.ReadByte();
				b            = br.ReadByte();
				a            = br.ReadByte();
				Unknown2     = br.ReadInt32();
				textureCount = br.ReadInt32();
				nbrTextures  = 0;
				return 16;
			}
		}
	}
}
