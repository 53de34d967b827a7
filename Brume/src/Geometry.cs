using System.IO;

namespace Brume
{
	/// <summary>
	/// One geometry of a geometry list (rwGEOMETRY). read takes the fixed part of its data
	/// section; Dff.load then reads the per vertex and per face arrays that flags announce
	/// (0x8 colours, 0x4 texture coordinates, 0x10 normals).
	/// </summary>
	public struct Geometry
	{
		public ushort           flags;
		public ushort           unknown;
		public int              triangleCount;
		public int              vertexCount;
		public int              morphTargetCount;

		public bool             hasLightHeader;
		public float            ambient;
		public float            diffuse;
		public float            specular;

		public bool             hasColorInfo;
		public ColorInfo[]      colorInfos;
		public bool             hasTextureInfo;
		public TextureMapping[] textureMappings;
		public FaceInfo[]       faceInfos;
		public BoundingInfo     boundingInfo;
		public VertexInfo[]     vertexInfos;
		public bool             hasNormalInfo;
		public NormalInfo[]     normalInfos;

		public MaterialList     materialList;
		public SkinInfo         skinInfo;

		public void init()
		{
			materialList = new MaterialList();
			skinInfo     = new SkinInfo();
		}

		public int read(BinaryReader br)
		{
			flags            = br.ReadUInt16();
			unknown          = br.ReadUInt16();
			triangleCount    = br.ReadInt32();
			vertexCount      = br.ReadInt32();
			morphTargetCount = br.ReadInt32();
			return 16;
		}

		/// <summary>
		/// Lighting coefficients that files of the older versions keep after the counts.
		/// </summary>
		public int readLight(BinaryReader br)
		{
			ambient  = br.ReadSingle();
			diffuse  = br.ReadSingle();
			specular = br.ReadSingle();
			return 12;
		}
	}
}
