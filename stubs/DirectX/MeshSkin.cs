// Stand-in for Managed DirectX 9 (D3DX mesh): skinning. SkinInformation keeps the bones (name,
// offset matrix, weighted vertices); ConvertToBlendedMesh groups the faces into bone combinations.
// The blended mesh keeps the source's vertex format (the blend weights are not written into the
// vertices: nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.DirectX.Direct3D
{
	/// <summary>A subset of a blended mesh: its material and its bones (-1 for unused slots).</summary>
	public class BoneCombination
	{
		public int AttributeId;
		public int[] BoneId;
	}

	public class SkinInformation
	{
		internal string[] names;
		internal Matrix[] offsets;
		int[][] vertices;
		float[][] weights;

		public SkinInformation(int numVertices, VertexFormats vertexFormat, int numBones)
		{
			names = new string[numBones];
			offsets = new Matrix[numBones];
			vertices = new int[numBones][];
			weights = new float[numBones][];
			for (int i = 0; i < numBones; i++)
			{
				offsets[i] = Matrix.Identity;
				SetBoneInfluence(i, 0, new int[0], new float[0]);
			}
		}

		public int NumberBones { get { return names.Length; } }
		public string GetBoneName(int bone) { return names[bone]; }
		public Matrix GetBoneOffsetMatrix(int bone) { return offsets[bone]; }

		public void SetBoneInfluence(int bone, int numInfluences, int[] vertices, float[] weights)
		{
			this.vertices[bone] = (int[])vertices.Clone();
			this.weights[bone] = (float[])weights.Clone();
		}

		/// <summary>Each face goes into the first combination of its attribute whose bones, with the
		/// face's bones (weight &gt; 0), stay within maxFaceInfluence (the most bones on one face). The
		/// result's faces are grouped by combination, whose index is their attribute.</summary>
		public Mesh ConvertToBlendedMesh(Mesh mesh, MeshFlags options, int[] adjacencyIn, out int maxFaceInfluence, out BoneCombination[] boneCombinationTable)
		{
			List<int>[] vertexBones = new List<int>[mesh.NumberVertices];
			for (int v = 0; v < vertexBones.Length; v++) vertexBones[v] = new List<int>();
			for (int b = 0; b < vertices.Length; b++)
				for (int i = 0; i < vertices[b].Length; i++)
					if (weights[b][i] > 0 && vertices[b][i] < vertexBones.Length) vertexBones[vertices[b][i]].Add(b);
			SortedSet<int>[] faceBones = new SortedSet<int>[mesh.NumberFaces];
			maxFaceInfluence = 1;
			for (int f = 0; f < faceBones.Length; f++)
			{
				faceBones[f] = new SortedSet<int>();
				for (int c = 0; c < 3; c++) faceBones[f].UnionWith(vertexBones[mesh.Index(3 * f + c)]);
				maxFaceInfluence = Math.Max(maxFaceInfluence, faceBones[f].Count);
			}
			List<int> comboAttribute = new List<int>();
			List<SortedSet<int>> comboBones = new List<SortedSet<int>>();
			Mesh result = mesh.Clone(options, mesh.VertexFormat, null);
			long[] keys = new long[faceBones.Length];
			int[] order = new int[faceBones.Length];
			for (int f = 0; f < faceBones.Length; f++)
			{
				int c = 0;
				while (c < comboBones.Count && (comboAttribute[c] != mesh.attributes[f]
					|| comboBones[c].Union(faceBones[f]).Count() > maxFaceInfluence)) c++;
				if (c == comboBones.Count)
				{
					comboAttribute.Add(mesh.attributes[f]);
					comboBones.Add(new SortedSet<int>());
				}
				comboBones[c].UnionWith(faceBones[f]);
				result.attributes[f] = c;
				keys[f] = ((long)c << 32) | (uint)f;
				order[f] = f;
			}
			Array.Sort(keys, order);
			result.Reorder(order);
			boneCombinationTable = new BoneCombination[comboBones.Count];
			for (int c = 0; c < comboBones.Count; c++)
			{
				boneCombinationTable[c] = new BoneCombination();
				boneCombinationTable[c].AttributeId = comboAttribute[c];
				boneCombinationTable[c].BoneId = new int[maxFaceInfluence];
				for (int i = 0; i < maxFaceInfluence; i++) boneCombinationTable[c].BoneId[i] = -1;
				comboBones[c].CopyTo(boneCombinationTable[c].BoneId);
			}
			return result;
		}
	}
}
