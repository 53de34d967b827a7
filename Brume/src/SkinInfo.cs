/*
 * Parses the skin section of a geometry from a BinaryReader into this struct's arrays and returns
 * the number of bytes it consumed. The caller supplies the vertex count because the section does
 * not store it. Because SkinInfo is a struct, read must be called on the variable that is kept;
 * called on a copy, it fills the copy's fields.
 */
using System.IO;

namespace Brume
{
	/// <summary>
	/// Skinning of a geometry (rwSKIN): up to four bones and weights per vertex, then the inverse
	/// matrix of every bone.
	/// </summary>
	public struct SkinInfo
	{
		public int                  nbrBones;
		public int                  nbrUsedBones;
		public int                  maxWeightsPerVertex;
		public byte[]               usedBones;
		public VertexBonesIndices[] verticesBonesIndices;
		public VertexBonesWeights[] verticesBonesWeights;
		public BrumeMatrix[]        inverseBoneMatrices;

		/// <summary>
		/// Reads in a fixed order: four header bytes, the used bone list, nbrVertex index quads,
		/// nbrVertex weight quads, then nbrBones matrices. A nbrVertex of zero leaves both vertex
		/// arrays empty.
		/// </summary>
		public int read(BinaryReader br, int nbrVertex)
		{
			nbrBones            = br.ReadByte();
			nbrUsedBones        = br.ReadByte();
			maxWeightsPerVertex = br.ReadByte();
			// The fourth header byte is skipped, but it is counted in the 4 added to size below.
			br.ReadByte();
			usedBones = br.ReadBytes(nbrUsedBones);
			int size = 4 + nbrUsedBones;

			verticesBonesIndices = new VertexBonesIndices[nbrVertex];
			for (int i = 0; i < nbrVertex; i++)
			{
				verticesBonesIndices[i].bone1 = br.ReadByte();
				verticesBonesIndices[i].bone2 = br.ReadByte();
				verticesBonesIndices[i].bone3 = br.ReadByte();
				verticesBonesIndices[i].bone4 = br.ReadByte();
			}
			verticesBonesWeights = new VertexBonesWeights[nbrVertex];
			for (int i = 0; i < nbrVertex; i++)
			{
				verticesBonesWeights[i].bone1 = br.ReadSingle();
				verticesBonesWeights[i].bone2 = br.ReadSingle();
				verticesBonesWeights[i].bone3 = br.ReadSingle();
				verticesBonesWeights[i].bone4 = br.ReadSingle();
			}
			// Each vertex took four index bytes and four 4-byte weights, so 4 + 16 = 20 bytes.
			size += nbrVertex * 20;

			inverseBoneMatrices = new BrumeMatrix[nbrBones];
			for (int i = 0; i < nbrBones; i++)
			{
				// Files without a used bone list put a 4 byte marker before each matrix.
				if (nbrUsedBones == 0)
				{
					br.ReadInt32();
					size += 4;
				}
				inverseBoneMatrices[i].M11 = br.ReadSingle(); inverseBoneMatrices[i].M12 = br.ReadSingle();
				inverseBoneMatrices[i].M13 = br.ReadSingle(); inverseBoneMatrices[i].M14 = br.ReadSingle();
				inverseBoneMatrices[i].M21 = br.ReadSingle(); inverseBoneMatrices[i].M22 = br.ReadSingle();
				inverseBoneMatrices[i].M23 = br.ReadSingle(); inverseBoneMatrices[i].M24 = br.ReadSingle();
				inverseBoneMatrices[i].M31 = br.ReadSingle(); inverseBoneMatrices[i].M32 = br.ReadSingle();
				inverseBoneMatrices[i].M33 = br.ReadSingle(); inverseBoneMatrices[i].M34 = br.ReadSingle();
				inverseBoneMatrices[i].M41 = br.ReadSingle(); inverseBoneMatrices[i].M42 = br.ReadSingle();
				inverseBoneMatrices[i].M43 = br.ReadSingle(); inverseBoneMatrices[i].M44 = br.ReadSingle();
				// Each matrix is sixteen 4-byte floats. For example, 2 used bones, 10 vertices and
				// 3 bones give 4 + 2 + 200 + 192 = 398, while no used bones, 10 vertices and 1
				// bone give 4 + 200 + 4 + 64 = 272.
				size += 64;
			}
			return size;
		}
	}
}
