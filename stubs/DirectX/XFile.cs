// Stand-in for Managed DirectX 9 (D3DX mesh): the reader of text .x files behind
// Mesh.LoadHierarchyFromFile. Header "xof 0303txt 0032"; template declarations and unknown objects
// are skipped; ';' and ',' only separate values. Read: Frame (FrameTransformMatrix, Frame, Mesh),
// Mesh (vertices, faces of 3 or more corners made into fans; MeshNormals, MeshTextureCoords,
// MeshMaterialList with Material or {Name} of a top-level Material, TextureFilename; SkinWeights),
// AnimTicksPerSecond, AnimationSet (Animation: {FrameName}, AnimationKey 0 rotation w,x,y,z,
// 1 scale, 2 translation, 4 matrix). Top-level meshes go into an unnamed frame; top-level frames
// are siblings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Microsoft.DirectX.Direct3D
{
	/// <summary>
	/// The constructor splits the whole text into tokens at once. It drops whitespace, ';', ',' and
	/// comments, keeps '{' and '}' as tokens, and keeps each string with its opening quote only;
	/// then it checks the header. Every reader after that shares the cursor p. Objects walks one
	/// level of nested objects and hands each to a callback, which reads the object's data with
	/// Next, Float, Int or ReadMatrix and then closes it with Skip or a nested Objects call. Load
	/// gathers the top-level frames, meshes, materials and animation sets. Top-level materials are
	/// kept by name so that mesh material lists can refer to them, so they must come before the
	/// meshes that use them.
	/// </summary>
	internal class XFileReader
	{
		List<string> tokens = new List<string>();
		int p;
		MeshFlags options;
		Device device;
		AllocateHierarchy alloc;
		Dictionary<string, ExtendedMaterial> materials = new Dictionary<string, ExtendedMaterial>();

		public XFileReader(string text, MeshFlags options, Device device, AllocateHierarchy alloc)
		{
			this.options = options;
			this.device = device;
			this.alloc = alloc;
			for (int i = 0; i < text.Length; )
			{
				char c = text[i];
				if (char.IsWhiteSpace(c) || c == ';' || c == ',') i++;
				else if (c == '#' || (c == '/' && i + 1 < text.Length && text[i + 1] == '/'))
					while (i < text.Length && text[i] != '\n') i++;
				else if (c == '{' || c == '}') { tokens.Add(c.ToString()); i++; }
				else if (c == '"')
				{
					int end = text.IndexOf('"', i + 1);
					tokens.Add(text.Substring(i, end - i));
					i = end + 1;
				}
				else
				{
					int start = i;
					while (i < text.Length && !char.IsWhiteSpace(text[i]) && "{};,\"".IndexOf(text[i]) < 0) i++;
					tokens.Add(text.Substring(start, i - start));
				}
			}
			// Only the text format is read here: binary and compressed .x files, which D3DX also
			// loads, throw in this stub.
			if (tokens.Count < 3 || tokens[0] != "xof" || !tokens[1].EndsWith("txt"))
				throw new InvalidDataException("not a text .x file");
			p = 3;
		}

		string Next() { return tokens[p++]; }
		float Float() { return float.Parse(Next(), CultureInfo.InvariantCulture); }
		int Int() { return int.Parse(Next(), CultureInfo.InvariantCulture); }

		float[] Floats(int n)
		{
			float[] a = new float[n];
			for (int i = 0; i < n; i++) a[i] = Float();
			return a;
		}

		int[] Ints(int n)
		{
			int[] a = new int[n];
			for (int i = 0; i < n; i++) a[i] = Int();
			return a;
		}

		Matrix ReadMatrix()
		{
			float[] f = Floats(16);
			Matrix m;
			m.M11 = f[0]; m.M12 = f[1]; m.M13 = f[2]; m.M14 = f[3];
			m.M21 = f[4]; m.M22 = f[5]; m.M23 = f[6]; m.M24 = f[7];
			m.M31 = f[8]; m.M32 = f[9]; m.M33 = f[10]; m.M34 = f[11];
			m.M41 = f[12]; m.M42 = f[13]; m.M43 = f[14]; m.M44 = f[15];
			return m;
		}

		/// <summary>Skips the rest of the object just opened, up to its '}'.</summary>
		void Skip()
		{
			for (int depth = 1; depth > 0; )
			{
				string t = Next();
				if (t == "{") depth++;
				else if (t == "}") depth--;
			}
		}

		/// <summary>Reads objects up to the '}' that closes the current one (or the end of the file),
		/// calling handle(type in lower case, name) just inside each one's '{'; handle reads it up to
		/// and with its '}'. A reference {Name} comes as type "{", already read.</summary>
		void Objects(Action<string, string> handle)
		{
			while (p < tokens.Count)
			{
				string t = Next();
				if (t == "}") return;
				if (t == "{")
				{
					string r = Next();
					if (r != "}") while (Next() != "}") { }
					handle("{", r);
					continue;
				}
				string name = tokens[p] == "{" ? "" : Next();
				p++;
				if (t == "template") Skip();
				else handle(t.ToLowerInvariant(), name);
			}
		}

		public AnimationRootFrame Load()
		{
			List<Frame> frames = new List<Frame>();
			Frame meshHolder = null;
			MeshContainer lastContainer = null;
			double ticksPerSecond = 4800;
			AnimationController controller = new AnimationController();
			Objects((type, name) =>
			{
				if (type == "frame") frames.Add(ReadFrame(name));
				else if (type == "material") materials[name] = ReadMaterial();
				else if (type == "animtickspersecond") { ticksPerSecond = Int(); Skip(); }
				else if (type == "animationset") controller.sets.Add(ReadAnimationSet(name));
				else if (type == "mesh")
				{
					if (meshHolder == null)
					{
						meshHolder = NewFrame("");
						frames.Insert(0, meshHolder);
					}
					MeshContainer mc = ReadMesh(name);
					if (lastContainer == null) meshHolder.MeshContainer = mc;
					else lastContainer.NextContainer = mc;
					lastContainer = mc;
				}
				else if (type != "{") Skip();
			});
			if (frames.Count == 0) throw new InvalidDataException("no frame or mesh in the .x file");
			for (int i = 0; i + 1 < frames.Count; i++) frames[i].FrameSibling = frames[i + 1];
			foreach (KeyframedAnimationSet set in controller.sets) set.SourceTicksPerSecond = ticksPerSecond;
			AnimationRootFrame root;
			root.FrameHierarchy = frames[0];
			root.AnimationController = controller.sets.Count > 0 ? controller : null;
			return root;
		}

		Frame NewFrame(string name)
		{
			Frame frame = alloc.CreateFrame(name);
			frame.TransformationMatrix = Matrix.Identity;
			return frame;
		}

		Frame ReadFrame(string name)
		{
			Frame frame = NewFrame(name);
			Frame lastChild = null;
			MeshContainer lastContainer = null;
			Objects((type, n) =>
			{
				if (type == "frametransformmatrix") { frame.TransformationMatrix = ReadMatrix(); Skip(); }
				else if (type == "frame")
				{
					Frame child = ReadFrame(n);
					if (lastChild == null) frame.FrameFirstChild = child;
					else lastChild.FrameSibling = child;
					lastChild = child;
				}
				else if (type == "mesh")
				{
					MeshContainer mc = ReadMesh(n);
					if (lastContainer == null) frame.MeshContainer = mc;
					else lastContainer.NextContainer = mc;
					lastContainer = mc;
				}
				else if (type != "{") Skip();
			});
			return frame;
		}

		ExtendedMaterial ReadMaterial()
		{
			float[] f = Floats(11);
			Material m = new Material();
			m.DiffuseColor = new ColorValue(f[0], f[1], f[2], f[3]);
			m.SpecularSharpness = f[4];
			m.SpecularColor = new ColorValue(f[5], f[6], f[7], 1);
			m.EmissiveColor = new ColorValue(f[8], f[9], f[10], 1);
			m.AmbientColor = new ColorValue(0, 0, 0, 1);
			ExtendedMaterial em = new ExtendedMaterial();
			Objects((type, n) =>
			{
				if (type == "texturefilename") { em.TextureFilename = Next().Substring(1); Skip(); }
				else if (type != "{") Skip();
			});
			em.Material3D = m;
			return em;
		}

		/// <summary>Reads a Mesh object and hands it to CreateMeshContainer. A vertex used with several
		/// normals is split, the copies going after the file's vertices.</summary>
		MeshContainer ReadMesh(string name)
		{
			float[] positions = Floats(Int() * 3);
			int[][] faces = new int[Int()][];
			for (int f = 0; f < faces.Length; f++) faces[f] = Ints(Int());
			float[] normals = null, uvs = null;
			int[][] normalFaces = null;
			int[] faceMaterials = null;
			List<ExtendedMaterial> mats = new List<ExtendedMaterial>();
			List<string> boneNames = new List<string>();
			List<Matrix> boneOffsets = new List<Matrix>();
			List<Dictionary<int, float>> boneWeights = new List<Dictionary<int, float>>();
			Objects((type, n) =>
			{
				if (type == "meshnormals")
				{
					normals = Floats(Int() * 3);
					normalFaces = new int[Int()][];
					for (int f = 0; f < normalFaces.Length; f++) normalFaces[f] = Ints(Int());
					Skip();
				}
				else if (type == "meshtexturecoords") { uvs = Floats(Int() * 2); Skip(); }
				else if (type == "meshmateriallist")
				{
					Int();
					faceMaterials = Ints(Int());
					Objects((t, m) =>
					{
						if (t == "material") mats.Add(ReadMaterial());
						else if (t == "{") mats.Add(materials[m]);
						else Skip();
					});
				}
				else if (type == "skinweights")
				{
					boneNames.Add(Next().Substring(1));
					int[] vertices = Ints(Int());
					Dictionary<int, float> weights = new Dictionary<int, float>();
					foreach (int v in vertices) weights[v] = Float();
					boneWeights.Add(weights);
					boneOffsets.Add(ReadMatrix());
					Skip();
				}
				else if (type != "{") Skip();
			});

			List<int> source = new List<int>(), normalOf = new List<int>(), indices = new List<int>(), attributes = new List<int>();
			for (int v = 0; v < positions.Length / 3; v++) { source.Add(v); normalOf.Add(-1); }
			Dictionary<long, int> copies = new Dictionary<long, int>();
			for (int f = 0; f < faces.Length; f++)
				for (int c = 2; c < faces[f].Length; c++)
				{
					foreach (int k in new int[] { 0, c - 1, c })
					{
						int v = faces[f][k];
						if (normalFaces != null)
						{
							int n = normalFaces[f][k];
							if (normalOf[v] == -1) normalOf[v] = n;
							else if (normalOf[v] != n && !copies.TryGetValue(((long)v << 32) | (uint)n, out v))
							{
								copies[((long)faces[f][k] << 32) | (uint)n] = source.Count;
								v = source.Count;
								source.Add(faces[f][k]);
								normalOf.Add(n);
							}
						}
						indices.Add(v);
					}
					attributes.Add(faceMaterials == null ? 0 : faceMaterials[Math.Min(f, faceMaterials.Length - 1)]);
				}
			if (mats.Count == 0)
			{
				ExtendedMaterial gray = new ExtendedMaterial();
				gray.Material3D = new Material();
				gray.Material3D.DiffuseColor = new ColorValue(0.5f, 0.5f, 0.5f, 1);
				mats.Add(gray);
			}

			VertexFormats format = VertexFormats.Position;
			if (normals != null) format |= VertexFormats.Normal;
			if (uvs != null) format |= VertexFormats.Texture1;
			Mesh mesh = new Mesh(attributes.Count, source.Count, options, format, device);
			BinaryWriter w = new BinaryWriter(mesh.LockVertexBuffer(LockFlags.None));
			for (int v = 0; v < source.Count; v++)
			{
				int s = source[v];
				for (int i = 0; i < 3; i++) w.Write(positions[3 * s + i]);
				for (int i = 0; normals != null && i < 3; i++) w.Write(normalOf[v] < 0 ? 0f : normals[3 * normalOf[v] + i]);
				for (int i = 0; uvs != null && i < 2; i++) w.Write(uvs[2 * s + i]);
			}
			w = new BinaryWriter(mesh.LockIndexBuffer(LockFlags.None));
			foreach (int i in indices) w.Write((ushort)i);
			attributes.CopyTo(mesh.attributes);

			SkinInformation skin = null;
			if (boneNames.Count > 0)
			{
				skin = new SkinInformation(source.Count, format, boneNames.Count);
				for (int b = 0; b < boneNames.Count; b++)
				{
					skin.names[b] = boneNames[b];
					skin.offsets[b] = boneOffsets[b];
					List<int> vertices = new List<int>();
					List<float> weights = new List<float>();
					for (int v = 0; v < source.Count; v++)
					{
						float weight;
						if (boneWeights[b].TryGetValue(source[v], out weight)) { vertices.Add(v); weights.Add(weight); }
					}
					skin.SetBoneInfluence(b, vertices.Count, vertices.ToArray(), weights.ToArray());
				}
			}
			int[] adjacency = new int[mesh.NumberFaces * 3];
			mesh.GenerateAdjacency(0, adjacency);
			byte[] adjacencyBytes = new byte[adjacency.Length * 4];
			Buffer.BlockCopy(adjacency, 0, adjacencyBytes, 0, adjacencyBytes.Length);
			MeshData data;
			data.Mesh = mesh;
			return alloc.CreateMeshContainer(name, data, mats.ToArray(), new EffectInstance[mats.Count],
				new GraphicsStream(adjacencyBytes, 0, adjacencyBytes.Length), skin);
		}

		/// <summary>Rotation keys are given as D3DX gives them: the file's w,x,y,z conjugated, so
		/// Matrix.RotationQuaternion of the key is the frame's rotation.</summary>
		KeyframedAnimationSet ReadAnimationSet(string name)
		{
			KeyframedAnimationSet set = new KeyframedAnimationSet();
			set.Name = name;
			Objects((type, n) =>
			{
				if (type != "animation") { if (type != "{") Skip(); return; }
				string target = "";
				List<KeyQuaternion> rotations = new List<KeyQuaternion>();
				List<KeyVector3> scales = new List<KeyVector3>(), translations = new List<KeyVector3>();
				Objects((t, m) =>
				{
					if (t == "{") { target = m; return; }
					if (t != "animationkey") { Skip(); return; }
					int keyType = Int();
					for (int keys = Int(); keys > 0; keys--)
					{
						float time = Float();
						float[] v = Floats(Int());
						KeyQuaternion r = new KeyQuaternion();
						KeyVector3 s = new KeyVector3(), tr = new KeyVector3();
						r.Time = s.Time = tr.Time = time;
						if (keyType == 0) { r.Value = new Quaternion(-v[1], -v[2], -v[3], v[0]); rotations.Add(r); }
						else if (keyType == 1) { s.Value = new Vector3(v[0], v[1], v[2]); scales.Add(s); }
						else if (keyType == 2) { tr.Value = new Vector3(v[0], v[1], v[2]); translations.Add(tr); }
						else if (keyType == 4)
						{
							Vector3[] rows = { new Vector3(v[0], v[1], v[2]), new Vector3(v[4], v[5], v[6]), new Vector3(v[8], v[9], v[10]) };
							s.Value = new Vector3(rows[0].Length(), rows[1].Length(), rows[2].Length());
							tr.Value = new Vector3(v[12], v[13], v[14]);
							r.Value = RotationOf(Vector3.Normalize(rows[0]), Vector3.Normalize(rows[1]), Vector3.Normalize(rows[2]));
							rotations.Add(r); scales.Add(s); translations.Add(tr);
						}
					}
					Skip();
				});
				set.names.Add(target);
				set.rotations.Add(rotations.ToArray());
				set.scales.Add(scales.ToArray());
				set.translations.Add(translations.ToArray());
			});
			return set;
		}

		/// <summary>The quaternion q whose Matrix.RotationQuaternion(q) has these rows.</summary>
		static Quaternion RotationOf(Vector3 r1, Vector3 r2, Vector3 r3)
		{
			float trace = r1.X + r2.Y + r3.Z, s;
			if (trace > 0)
			{
				s = (float)Math.Sqrt(trace + 1) * 2;
				return new Quaternion((r2.Z - r3.Y) / s, (r3.X - r1.Z) / s, (r1.Y - r2.X) / s, s / 4);
			}
			if (r1.X > r2.Y && r1.X > r3.Z)
			{
				s = (float)Math.Sqrt(1 + r1.X - r2.Y - r3.Z) * 2;
				return new Quaternion(s / 4, (r1.Y + r2.X) / s, (r3.X + r1.Z) / s, (r2.Z - r3.Y) / s);
			}
			if (r2.Y > r3.Z)
			{
				s = (float)Math.Sqrt(1 + r2.Y - r1.X - r3.Z) * 2;
				return new Quaternion((r1.Y + r2.X) / s, s / 4, (r2.Z + r3.Y) / s, (r3.X - r1.Z) / s);
			}
			s = (float)Math.Sqrt(1 + r3.Z - r1.X - r2.Y) * 2;
			return new Quaternion((r3.X + r1.Z) / s, (r2.Z + r3.Y) / s, s / 4, (r1.Y - r2.X) / s);
		}
	}
}
