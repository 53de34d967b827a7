// Stand-in for Managed DirectX 9 (D3DX mesh): BaseMesh and Mesh. A mesh keeps its vertices in its
// VertexBuffer, its 16-bit indices in its IndexBuffer and one attribute (subset id) per face, and
// works on that data: Clone, ComputeNormals, GenerateAdjacency, OptimizeInPlace, Intersect.
// DrawSubset draws nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.DirectX.Direct3D
{
	[Flags]
	public enum MeshFlags
	{
		Managed = 0x220, OptimizeAttributeSort = 0x2000000, OptimizeVertexCache = 0x4000000
	}

	public class MeshOptions
	{
		public MeshFlags Value;
	}

	public struct IntersectInformation
	{
		public int FaceIndex;
		public float U, V, Dist;
	}

	public class BaseMesh : IDisposable
	{
		internal VertexBuffer vb;
		internal IndexBuffer ib;
		internal int[] attributes;
		VertexFormats format;
		MeshOptions options = new MeshOptions();

		internal BaseMesh(int numFaces, int numVertices, MeshFlags options, VertexFormats vertexFormat, Device device)
		{
			format = vertexFormat;
			this.options.Value = options;
			vb = new VertexBuffer(device, numVertices * Layout(vertexFormat)[5], Usage.None, vertexFormat, Pool.Managed);
			ib = new IndexBuffer(typeof(short), numFaces * 3, device, Usage.None, Pool.Managed);
			attributes = new int[numFaces];
		}

		public int NumberFaces { get { return attributes.Length; } }
		public int NumberVertices { get { return vb.Data.Length / NumberBytesPerVertex; } }
		public int NumberBytesPerVertex { get { return Layout(format)[5]; } }
		public VertexFormats VertexFormat { get { return format; } }
		public MeshOptions Options { get { return options; } }
		public VertexBuffer VertexBuffer { get { return vb; } }
		public IndexBuffer IndexBuffer { get { return ib; } }

		public GraphicsStream LockVertexBuffer(LockFlags flags) { return vb.Lock(0, 0, flags); }
		public void UnlockVertexBuffer() { }
		public GraphicsStream LockIndexBuffer(LockFlags flags) { return ib.Lock(0, 0, flags); }
		public void UnlockIndexBuffer() { }

		public void DrawSubset(int attributeId) { }

		public void Dispose()
		{
			vb.Dispose();
			ib.Dispose();
		}

		/// <summary>Byte offsets in a vertex of this format of the normal, diffuse, specular and
		/// texture coordinates (-1 when absent), the texture coordinates' size, and the vertex size.
		/// The position comes first.</summary>
		internal static int[] Layout(VertexFormats vertexFormat)
		{
			int f = (int)vertexFormat, p = f & 0xE;
			int size = p == 0x2 ? 12 : p == 0x4 ? 16 : p >= 0x6 ? 12 + 4 * ((p - 4) / 2) : 0;
			int normal = -1, diffuse = -1, specular = -1;
			if ((f & 0x10) != 0) { normal = size; size += 12; }
			if ((f & 0x20) != 0) size += 4;
			if ((f & 0x40) != 0) { diffuse = size; size += 4; }
			if ((f & 0x80) != 0) { specular = size; size += 4; }
			int tex = size;
			for (int i = 0; i < ((f >> 8) & 0xF); i++)
				size += new int[] { 8, 12, 16, 4 }[(f >> (16 + 2 * i)) & 3];
			return new int[] { normal, diffuse, specular, size > tex ? tex : -1, size - tex, size };
		}

		internal int Index(int i) { return BitConverter.ToUInt16(ib.Data, i * 2); }

		internal void SetIndex(int i, int v) { ib.Data[i * 2] = (byte)v; ib.Data[i * 2 + 1] = (byte)(v >> 8); }

		internal Vector3 Read(int vertex, int offset)
		{
			int o = vertex * NumberBytesPerVertex + offset;
			return new Vector3(BitConverter.ToSingle(vb.Data, o), BitConverter.ToSingle(vb.Data, o + 4), BitConverter.ToSingle(vb.Data, o + 8));
		}

		internal void Write(int vertex, int offset, Vector3 v)
		{
			int o = vertex * NumberBytesPerVertex + offset;
			Buffer.BlockCopy(new float[] { v.X, v.Y, v.Z }, 0, vb.Data, o, 12);
		}

		/// <summary>Vertex normals: the sum of the (area-weighted) normals of the faces around each vertex.</summary>
		public void ComputeNormals()
		{
			int n = Layout(format)[0];
			if (n < 0) throw new DirectXException("ComputeNormals: the vertex format has no normal");
			Vector3[] sum = new Vector3[NumberVertices];
			for (int f = 0; f < NumberFaces; f++)
			{
				int a = Index(3 * f), b = Index(3 * f + 1), c = Index(3 * f + 2);
				Vector3 pa = Read(a, 0);
				Vector3 fn = Vector3.Cross(Read(b, 0) - pa, Read(c, 0) - pa);
				sum[a] += fn; sum[b] += fn; sum[c] += fn;
			}
			for (int v = 0; v < sum.Length; v++)
				Write(v, n, sum[v].Length() > 0 ? Vector3.Normalize(sum[v]) : sum[v]);
		}

		/// <summary>Three entries per face: the face across each edge, or -1. Vertices whose positions
		/// differ by no more than epsilon on each axis count as one.</summary>
		public void GenerateAdjacency(float epsilon, int[] adjacency)
		{
			int nv = NumberVertices;
			int[] order = new int[nv], same = new int[nv];
			float[] x = new float[nv];
			for (int v = 0; v < nv; v++) { order[v] = v; same[v] = v; x[v] = Read(v, 0).X; }
			Array.Sort((float[])x.Clone(), order);
			for (int i = 0; i < nv; i++)
				for (int j = i + 1; j < nv && x[order[j]] - x[order[i]] <= epsilon; j++)
				{
					Vector3 d = Read(order[i], 0) - Read(order[j], 0);
					if (same[order[j]] == order[j] && Math.Abs(d.Y) <= epsilon && Math.Abs(d.Z) <= epsilon)
						same[order[j]] = same[order[i]];
				}
			Dictionary<long, int> open = new Dictionary<long, int>();
			for (int e = 0; e < NumberFaces * 3; e++)
			{
				adjacency[e] = -1;
				int a = same[Index(e)], b = same[Index(e % 3 == 2 ? e - 2 : e + 1)];
				long key = (long)Math.Min(a, b) * nv + Math.Max(a, b);
				int other;
				if (open.TryGetValue(key, out other) && other / 3 != e / 3)
				{
					adjacency[e] = other / 3;
					adjacency[other] = e / 3;
					open.Remove(key);
				}
				else
					open[key] = e;
			}
		}
	}

	public class Mesh : BaseMesh
	{
		public Mesh(int numFaces, int numVertices, MeshFlags options, VertexFormats vertexFormat, Device device)
			: base(numFaces, numVertices, options, vertexFormat, device) { }

		/// <summary>Reads a text .x file (see XFile.cs) and builds its frames and meshes through the
		/// allocator's callbacks.</summary>
		public static AnimationRootFrame LoadHierarchyFromFile(string filename, MeshFlags options, Device device, AllocateHierarchy allocHierarchy, object userDataLoader)
		{
			return new XFileReader(File.ReadAllText(filename), options, device, allocHierarchy).Load();
		}

		public int[] LockAttributeBufferArray(LockFlags flags) { return (int[])attributes.Clone(); }

		public void UnlockAttributeBuffer(int[] dataAttribute) { Array.Copy(dataAttribute, attributes, attributes.Length); }

		/// <summary>Sorts the faces by attribute (stable), so each subset is one run of faces.</summary>
		public void OptimizeInPlace(MeshFlags flags, int[] adjacencyIn)
		{
			int[] order = new int[NumberFaces];
			for (int f = 0; f < order.Length; f++) order[f] = f;
			long[] keys = new long[order.Length];
			for (int f = 0; f < order.Length; f++) keys[f] = ((long)attributes[f] << 32) | (uint)f;
			Array.Sort(keys, order);
			Reorder(order);
		}

		/// <summary>Puts old face order[i] at place i.</summary>
		internal void Reorder(int[] order)
		{
			byte[] idx = (byte[])ib.Data.Clone();
			int[] attr = (int[])attributes.Clone();
			for (int f = 0; f < order.Length; f++)
			{
				Buffer.BlockCopy(idx, order[f] * 6, ib.Data, f * 6, 6);
				attributes[f] = attr[order[f]];
			}
		}

		/// <summary>A copy in another vertex format: the elements both formats have are copied, new ones are zero.</summary>
		public Mesh Clone(MeshFlags options, VertexFormats vertexFormat, Device device)
		{
			Mesh m = new Mesh(NumberFaces, NumberVertices, options, vertexFormat, device);
			Buffer.BlockCopy(ib.Data, 0, m.ib.Data, 0, ib.Data.Length);
			Array.Copy(attributes, m.attributes, attributes.Length);
			int[] a = Layout(VertexFormat), b = Layout(vertexFormat);
			int sa = a[5], sb = b[5];
			for (int v = 0; v < NumberVertices; v++)
			{
				Buffer.BlockCopy(vb.Data, v * sa, m.vb.Data, v * sb, 12);
				for (int e = 0; e < 4; e++)
					if (a[e] >= 0 && b[e] >= 0)
						Buffer.BlockCopy(vb.Data, v * sa + a[e], m.vb.Data, v * sb + b[e], e == 0 ? 12 : e == 3 ? Math.Min(a[4], b[4]) : 4);
			}
			return m;
		}

		public bool Intersect(Vector3 rayPos, Vector3 rayDir, out IntersectInformation closestHit, out IntersectInformation[] allHits)
		{
			return IntersectSubset(-1, rayPos, rayDir, out closestHit, out allHits);
		}

		/// <summary>Ray against the faces of one attribute (-1: all faces), both sides. Dist is in units
		/// of rayDir; the hit point is v0 + U (v1 - v0) + V (v2 - v0).</summary>
		public bool IntersectSubset(int attributeId, Vector3 rayPos, Vector3 rayDir, out IntersectInformation closestHit, out IntersectInformation[] allHits)
		{
			List<IntersectInformation> hits = new List<IntersectInformation>();
			closestHit = new IntersectInformation();
			for (int f = 0; f < NumberFaces; f++)
			{
				if (attributeId >= 0 && attributes[f] != attributeId) continue;
				Vector3 v0 = Read(Index(3 * f), 0);
				Vector3 e1 = Read(Index(3 * f + 1), 0) - v0, e2 = Read(Index(3 * f + 2), 0) - v0;
				Vector3 p = Vector3.Cross(rayDir, e2);
				float det = Vector3.Dot(e1, p);
				if (Math.Abs(det) < 1e-12f) continue;
				Vector3 s = rayPos - v0, q = Vector3.Cross(s, e1);
				IntersectInformation hit;
				hit.FaceIndex = f;
				hit.U = Vector3.Dot(s, p) / det;
				hit.V = Vector3.Dot(rayDir, q) / det;
				hit.Dist = Vector3.Dot(e2, q) / det;
				if (hit.U < 0 || hit.V < 0 || hit.U + hit.V > 1 || hit.Dist < 0) continue;
				if (hits.Count == 0 || hit.Dist < closestHit.Dist) closestHit = hit;
				hits.Add(hit);
			}
			allHits = hits.ToArray();
			return hits.Count > 0;
		}
	}
}
