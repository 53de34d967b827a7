using System.IO;

namespace Brume
{
	/// <summary>
	/// Bone data attached to a frame (rwHANIM): the frame's bone id and, on the root of a
	/// skeleton, the description of every bone.
	/// </summary>
	public struct AnimInfo
	{
		public int        version;
		public int        boneID;
		public int        nbrBones;
		public int        flags;
		public int        keyFrameSize;
		public BoneDesc[] bones;

		public int read(BinaryReader br)
		{
			version  = br.ReadInt32();
			boneID   = br.ReadInt32();
			nbrBones = br.ReadInt32();
			if (nbrBones <= 0)
				return 12;
			flags        = br.ReadInt32();
			keyFrameSize = br.ReadInt32();
			bones = new BoneDesc[nbrBones];
			int size = 20;
			for (int i = 0; i < nbrBones; i++)
				size += bones[i].read(br);
			return size;
		}
	}
}
