using System.IO;

namespace Brume
{
	/// <summary>
	/// One frame of a frame list: a 3x3 rotation, a position and the parent frame (-1 for a root).
	/// </summary>
	public struct FrameInformation
	{
		public float m11, m12, m13;
		public float m21, m22, m23;
		public float m31, m32, m33;
		public float coordX, coordY, coordZ;
		public int   parentFrame;
		public int   unknown;

		public int read(BinaryReader br)
		{
			m11 = br.ReadSingle(); m12 = br.ReadSingle(); m13 = br.ReadSingle();
			m21 = br.ReadSingle(); m22 = br.ReadSingle(); m23 = br.ReadSingle();
			m31 = br.ReadSingle(); m32 = br.ReadSingle(); m33 = br.ReadSingle();
			coordX = br.ReadSingle();
			coordY = br.ReadSingle();
			coordZ = br.ReadSingle();
			parentFrame = br.ReadInt32();
			unknown     = br.ReadInt32();
			return 56;
		}
	}
}
