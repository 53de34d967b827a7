using System.IO;

namespace Brume
{
	/// <summary>
	/// A clump's frame hierarchy (rwFRAMELIST). Dff.load sizes the arrays from frameCount and
	/// fills them from the sections that follow.
	/// </summary>
	public struct FrameList
	{
		public int                frameCount;
		public FrameInformation[] frameInformations;
		public string[]           frameNames;
		public int                nbrFrameNames;
		public AnimInfo[]         animsInfos;
		public int                nbrAnimsInfos;

		public int read(BinaryReader br)
		{
			frameCount = br.ReadInt32();
			return 4;
		}
	}
}
