using System.IO;

namespace Brume
{
	/// <summary>
	/// A RenderWare clump (rwCLUMP): its frames, its geometries and the atomics binding them.
	/// </summary>
	public struct Clump
	{
		public ushort       versionNumber;
		public bool         mainDataWasRead;
		/// <summary>
		/// Number of atomics announced by the clump's data section.
		/// </summary>
		public int          objectCount;
		/// <summary>
		/// Frame of the last light, read from the data section that precedes each light.
		/// </summary>
		public int          lightFrame;
		public FrameList    frameList;
		public GeometryList geometryList;
		public Atomic[]     atomics;
		public int          nbrAtomics;

		public void init()
		{
			mainDataWasRead = false;
			frameList       = new FrameList();
			geometryList    = new GeometryList();
			nbrAtomics      = 0;
		}

		/// <summary>
		/// Reads the clump's data section (the atomic count) and returns the bytes read.
		/// </summary>
		public int read(BinaryReader br)
		{
			objectCount     = br.ReadInt32();
			atomics         = new Atomic[objectCount];
			mainDataWasRead = true;
			return 4;
		}

		/// <summary>
		/// Reads a later data section of the clump, the frame index of the light that follows.
		/// </summary>
		public int readExtData(BinaryReader br)
		{
			lightFrame = br.ReadInt32();
			return 4;
		}
	}
}
