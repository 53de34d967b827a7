using System.IO;

namespace Brume
{
	/// <summary>
	/// One bone of a skeleton: its id, its index in the skeleton and its type (BoneType).
	/// </summary>
	public struct BoneDesc
	{
		public int id;
		public int no;
		public int type;

		public int read(BinaryReader br)
		{
			id   = br.ReadInt32();
			no   = br.ReadInt32();
			type = br.ReadInt32();
			return 12;
		}
	}
}
