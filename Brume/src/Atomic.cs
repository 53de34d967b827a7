using System.IO;

namespace Brume
{
	/// <summary>
	/// Binds a geometry of the clump to one of its frames (rwATOMIC).
	/// </summary>
	public struct Atomic
	{
		public int frameNumber;
		public int geometryNumber;
		public int unknown1;
		public int unknown2;

		public int read(BinaryReader br)
		{
			frameNumber    = br.ReadInt32();
			geometryNumber = br.ReadInt32();
			unknown1       = br.ReadInt32();
			unknown2       = br.ReadInt32();
			return 16;
		}
	}
}
