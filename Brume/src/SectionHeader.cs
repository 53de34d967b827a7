using System.IO;

namespace Brume
{
	/// <summary>
	/// The 12 byte header in front of every RenderWare section: type (DFFConsts), size of the
	/// data that follows, and the library stamp, whose high half is the version (0x0800, 0x0C02...).
	/// </summary>
	public struct SectionHeader
	{
		public uint   sectionType;
		public uint   sectionSize;
		public ushort unknown;
		public ushort versionNumber;

		public int read(BinaryReader br)
		{
			sectionType   = br.ReadUInt32();
			sectionSize   = br.ReadUInt32();
			unknown       = br.ReadUInt16();
			versionNumber = br.ReadUInt16();
			return 12;
		}
	}
}
