/*
 * Loads a DFF model file and turns the first clump in it into the engine's mesh objects. The
 * constructor parses the file and swaps Y and Z when invert is set. It also computes per-geometry
 * bounds and per-bone vertex lists, builds the frame tree and hangs geometries on frames through
 * the atomics. FirstInit later writes each geometry into a Direct3D mesh, builds its materials and
 * textures through CreateMaterials, and then drops the parsed data. That parsed dff object is
 * shared by the constructor, HasAlpha, FirstInit and CreateMaterials, so every read of it has to
 * happen before FirstInit sets it to null.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using DrawingColor = System.Drawing.Color;

namespace Brume
{
	/// <summary>
	/// A complex mesh whose geometries, frames and skinning data all come from clumps[0] of one
	/// loaded file; no other clump is read.
	/// </summary>
	public class DffMesh : BrumeComplexMesh
	{
		/// <summary>
		/// When true, CreateMaterials looks up each material's texture in brume.Textures straight
		/// away; otherwise only the texture key is recorded in textureNames.
		/// </summary>
		public bool   texturePreload;
		/// <summary>
		/// Parsed file contents; read by the constructor, HasAlpha, FirstInit and CreateMaterials,
		/// and set to null at the end of FirstInit.
		/// </summary>
		public DffObject  dff;
		public string  meshName;
		public DffMeshAtomic[] atomics;
		public int   nbrAtomics;
		/// <summary>
		/// When set, Y and Z are swapped in vertices, normals, the sphere centre and frame
		/// matrices, and triangle winding is flipped in FirstInit.
		/// </summary>
		public bool  invert;
		/// <summary>
		/// Static, so the material names built in CreateMaterials keep counting up across every
		/// DffMesh created in the process and do not repeat.
		/// </summary>
		private static uint matId = 0;

		/// <summary>
		/// The mesh is registered in brume.Meshes under name before the file is loaded; the file
		/// path comes from meshName through BrumeFileManager.
		/// </summary>
		public DffMesh(Brume brume,string name, string meshName, bool mipmapped, bool texturePreload, bool invert):base(brume,name)
		{
			int i,j,k,m,n;
			float temp, minX, minY, minZ,maxX,maxY,maxZ;
			this.meshName = meshName;
			this.invert   = invert;
			this.texturePreload = texturePreload;
			brume.Meshes.Add(name,this);
			string fullPath = BrumeFileManager.GetFullPathForMesh(meshName);
			// Times only the file parse, under the "DFF LOAD" statistic.
			AvgStatTimer.Start("DFF LOAD");
			dff = Dff.load(fullPath);
			AvgStatTimer.Stop("DFF LOAD");
			// The geometry count comes from the first clump only.
			nbrGeometries = dff.clumps[0].geometryList.nbrGeometries;

			if (nbrGeometries <= 0)
				geometries = null;

			for (i=0;i<nbrGeometries;i++)
			{
				geometries.Add(new BrumeMeshGeometry());
				geometries[i].mipmapped = mipmapped;
				geometries[i].dwNumMaterials = 0;
				geometries[i].meshMaterials = null;
				geometries[i].meshTextures  = null;
				geometries[i].boundingSphereRadius = dff.clumps[0].geometryList.geometries[i].boundingInfo.BoundingSphereRadius;
				// Y and Z are swapped for the sphere centre when invert is set, as for the
				// vertices below.
				geometries[i].boundingSpherePos	  = new BrumeVector(dff.clumps[0].geometryList.geometries[i].boundingInfo.BoundingSphereX,	
									invert ? dff.clumps[0].geometryList.geometries[i].boundingInfo.BoundingSphereZ : dff.clumps[0].geometryList.geometries[i].boundingInfo.BoundingSphereY,
									invert ? dff.clumps[0].geometryList.geometries[i].boundingInfo.BoundingSphereY : dff.clumps[0].geometryList.geometries[i].boundingInfo.BoundingSphereZ);

				//Calculate MinPt & MaxPt
				j = dff.clumps[0].geometryList.geometries[i].vertexCount;
				// The extremes start at zero rather than at the first vertex, so the resulting box
				// always contains the origin; for example vertices whose X lies only in 2..5 give
				// minX 0 and maxX 5.
				minX = 0.0f;
				minY = 0.0f;
				minZ = 0.0f;
				maxX = 0.0f;
				maxY = 0.0f;
				maxZ = 0.0f;
				for (k=0; k < j; k++)
				{
					// The swap is written back into the parsed vertex data, so FirstInit later
					// uploads the swapped coordinates and does not swap again.
					if (invert)
					{
						temp = dff.clumps[0].geometryList.geometries[i].vertexInfos[k].Y;
						dff.clumps[0].geometryList.geometries[i].vertexInfos[k].Y = dff.clumps[0].geometryList.geometries[i].vertexInfos[k].Z;
						dff.clumps[0].geometryList.geometries[i].vertexInfos[k].Z = temp;
					}

					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[k].X < minX)
						minX = dff.clumps[0].geometryList.geometries[i].vertexInfos[k].X;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[k].Y < minY)
						minY = dff.clumps[0].geometryList.geometries[i].vertexInfos[k].Y;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[k].Z < minZ)
						minZ = dff.clumps[0].geometryList.geometries[i].vertexInfos[k].Z;

					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[k].X > maxX)
						maxX = dff.clumps[0].geometryList.geometries[i].vertexInfos[k].X;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[k].Y > maxY)
						maxY = dff.clumps[0].geometryList.geometries[i].vertexInfos[k].Y;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[k].Z > maxZ)
						maxZ = dff.clumps[0].geometryList.geometries[i].vertexInfos[k].Z;

					// Normals are indexed by the vertex index k, so a normal array is expected to
					// hold one entry per vertex.
					if (dff.clumps[0].geometryList.geometries[i].hasNormalInfo)
					{
						if (invert)
						{
							temp = dff.clumps[0].geometryList.geometries[i].normalInfos[k].Y;
							dff.clumps[0].geometryList.geometries[i].normalInfos[k].Y = dff.clumps[0].geometryList.geometries[i].normalInfos[k].Z;
							dff.clumps[0].geometryList.geometries[i].normalInfos[k].Z = temp;
						}
					}
				}

				geometries[i].minPt = new BrumeVector(minX,minY,minZ);
				geometries[i].maxPt = new BrumeVector(maxX,maxY,maxZ);

				// Skin data is rebuilt per bone: a first pass counts the vertices each bone
				// influences, arrays of exactly that size are allocated, and a second pass fills
				// them.
				if (dff.clumps[0].geometryList.geometries[i].skinInfo.nbrBones > 0)
				{
					geometries[i].skinningInfo = new SkinningInfo();
					geometries[i].skinningInfo.nbrBones = dff.clumps[0].geometryList.geometries[i].skinInfo.nbrBones;
					geometries[i].skinningInfo.bones = new BoneInfo[geometries[i].skinningInfo.nbrBones];
					geometries[i].skinningInfo.boneNames = new string[geometries[i].skinningInfo.nbrBones];
					geometries[i].skinningInfo.offsetMatrices = new BrumeMatrix[geometries[i].skinningInfo.nbrBones];

					for (j=0;j < geometries[i].skinningInfo.nbrBones; j++)
						geometries[i].skinningInfo.bones[j] = new BoneInfo();

					// Counting pass: each vertex has four bone slots, and a slot counts only when
					// its weight is non-zero. For example, a vertex weighted 0.7 to bone 2, 0.3 to
					// bone 5 and 0 in its other slots adds one to bone 2 and one to bone 5.
					for (j=0;j<dff.clumps[0].geometryList.geometries[i].vertexCount;j++)
					{
						if (dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesWeights[j].bone1 != 0.0)
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[j].bone1].nbrVertices++;
						if (dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesWeights[j].bone2 != 0.0)
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[j].bone2].nbrVertices++;
						if (dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesWeights[j].bone3 != 0.0)
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[j].bone3].nbrVertices++;
						if (dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesWeights[j].bone4 != 0.0)
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[j].bone4].nbrVertices++;
					}

					// Bone ids and names come from animsInfos[1] of the frame list, with one entry
					// per bone index k; offset matrices get the same Y/Z conversion as the frame
					// matrices.
					for (k=0;k<geometries[i].skinningInfo.nbrBones;k++)
					{
						geometries[i].skinningInfo.bones[k].id = dff.clumps[0].frameList.animsInfos[1].bones[k].no;
						geometries[i].skinningInfo.bones[k].verticesIds = new int[geometries[i].skinningInfo.bones[k].nbrVertices];
						geometries[i].skinningInfo.bones[k].weights     = new float[geometries[i].skinningInfo.bones[k].nbrVertices];
						// The count is reset to zero after sizing the arrays so it can act as the
						// write cursor in the filling pass; that pass brings it back to the
						// counted total.
						geometries[i].skinningInfo.bones[k].nbrVertices = 0;
						geometries[i].skinningInfo.boneNames[k]			= LookupName(dff.clumps[0].frameList.animsInfos[1].bones[k].id);
						geometries[i].skinningInfo.offsetMatrices[k]	= InvertDffMatrix(dff.clumps[0].geometryList.geometries[i].skinInfo.inverseBoneMatrices[k]);
					}

					// Filling pass: same slot tests as the counting pass, so each bone's
					// verticesIds and weights arrays are filled exactly to the length allocated
					// above, in increasing vertex order.
					for (k=0;k<dff.clumps[0].geometryList.geometries[i].vertexCount;k++)
					{
						if (dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesWeights[k].bone1 != 0.0)
						{
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone1].verticesIds[geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone1].nbrVertices] = k;
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone1].weights[geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone1].nbrVertices]	   = dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesWeights[k].bone1;
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone1].nbrVertices++;
						}
						if (dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesWeights[k].bone2 != 0.0)
						{
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone2].verticesIds[geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone2].nbrVertices] = k;
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone2].weights[geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone2].nbrVertices]	   = dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesWeights[k].bone2;
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone2].nbrVertices++;
						}
						if (dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesWeights[k].bone3 != 0.0)
						{
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone3].verticesIds[geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone3].nbrVertices] = k;
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone3].weights[geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone3].nbrVertices]	   = dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesWeights[k].bone3;
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone3].nbrVertices++;
						}
						if (dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesWeights[k].bone4 != 0.0)
						{
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone4].verticesIds[geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone4].nbrVertices] = k;
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone4].weights[geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone4].nbrVertices]	   = dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesWeights[k].bone4;
							geometries[i].skinningInfo.bones[dff.clumps[0].geometryList.geometries[i].skinInfo.verticesBonesIndices[k].bone4].nbrVertices++;
						}
					}
				}
				else
					geometries[i].skinningInfo = null;
			}

			// One matrix variable is filled again for every frame inside the loop below.
			BrumeMatrix mat = new BrumeMatrix();
			int nbrFrames = dff.clumps[0].frameList.frameCount;
			BrumeMeshFrame[] frames;
			if (nbrFrames > 0)
				frames = new BrumeMeshFrame[nbrFrames];
			else
				frames = null;

			// A frame's parent is looked up in frames[], so a parent has to appear before its
			// children in the file or the lookup finds no frame yet.
			for (i=0;i<nbrFrames;i++)
			{
				frames[i] = new BrumeMeshFrame(dff.clumps[0].frameList.frameNames[i]);

				if (dff.clumps[0].frameList.frameInformations[i].parentFrame != -1)
				{
					frames[i].ParentFrame = frames[dff.clumps[0].frameList.frameInformations[i].parentFrame];
					// A new child is added at the end of the parent's sibling chain, so children
					// keep the order they have in the file.
					if (frames[i].ParentFrame.FirstChild==null)
						frames[i].ParentFrame.FirstChild = frames[i];
					else
					{
						BrumeMeshFrame sibling;
						for (sibling = frames[i].ParentFrame.FirstChild; sibling.NextSibling != null; sibling = sibling.NextSibling);
						sibling.NextSibling = frames[i];
					}
				}

				// The file's 3x3 rotation is stored transposed into M11..M33, and the position
				// goes into the fourth row with M44 = 1, the row-vector layout Direct3D uses.
				mat.M11 = dff.clumps[0].frameList.frameInformations[i].m11;
				mat.M12 = dff.clumps[0].frameList.frameInformations[i].m21;
				mat.M13 = dff.clumps[0].frameList.frameInformations[i].m31;
				mat.M14 = 0.0f;
				mat.M21 = dff.clumps[0].frameList.frameInformations[i].m12;
				mat.M22 = dff.clumps[0].frameList.frameInformations[i].m22;
				mat.M23 = dff.clumps[0].frameList.frameInformations[i].m32;
				mat.M24 = 0.0f;
				mat.M31 = dff.clumps[0].frameList.frameInformations[i].m13;
				mat.M32 = dff.clumps[0].frameList.frameInformations[i].m23;
				mat.M33 = dff.clumps[0].frameList.frameInformations[i].m33;
				mat.M34 = 0.0f;
				mat.M41 = dff.clumps[0].frameList.frameInformations[i].coordX;
				mat.M42 = dff.clumps[0].frameList.frameInformations[i].coordY;
				mat.M43 = dff.clumps[0].frameList.frameInformations[i].coordZ;
				mat.M44 = 1.0f;
				
				// Swapping Y and Z in the frame transform keeps it in step with the Y/Z swap done
				// on the vertices above.
				if (invert)
					mat = InvertDffMatrix(mat);
				frames[i].InitialTransformation = mat;
			}

			// The first frame is taken as the root, and its first child is where animated frames
			// start.
			this.rootFrame = frames[0];
			this.firstAnimFrame = this.rootFrame.FirstChild;

			nbrAtomics = dff.clumps[0].nbrAtomics;

			if (nbrAtomics > 0)
				atomics = new DffMeshAtomic[nbrAtomics];
			else
				atomics = null;

			// Each atomic links a frame index to a geometry index; the geometry's meshName becomes
			// that frame's name, so if two atomics share a geometry the later frame's name is the
			// one kept.
			for (i=0;i<nbrAtomics;i++)
			{
				atomics[i].frame    = dff.clumps[0].atomics[i].frameNumber;
				atomics[i].geometry = dff.clumps[0].atomics[i].geometryNumber;
				frames[atomics[i].frame].Geometry = geometries[atomics[i].geometry];
				frames[atomics[i].frame].Geometry.meshName = frames[atomics[i].frame].Name;
			}

			// Runs only after atomics have attached geometries to frames.
			SetupBoneMatrices(rootFrame);

			// HasAlpha reads dff, which is still loaded at this point.
			if (HasAlpha())
				hasAlphas = true;
		}

		/// <summary>
		/// Builds a Direct3D mesh for each geometry from the parsed data, then sets dff to null, so
		/// this and CreateMaterials cannot run a second time on the same instance.
		/// </summary>
		override public void FirstInit()
		{
			base.FirstInit();
			for (int i=0;i<nbrGeometries;i++)
			{
				// The order of these flags (position, normal, diffuse, one texture set) is the
				// order of the fields in each vertex, and the writes below follow that order.
				VertexFormats vertFormat = VertexFormats.Position;
				if (dff.clumps[0].geometryList.geometries[i].hasNormalInfo)
					vertFormat |= VertexFormats.Normal;
				if (dff.clumps[0].geometryList.geometries[i].hasColorInfo)
					vertFormat |= VertexFormats.Diffuse;
				if (dff.clumps[0].geometryList.geometries[i].hasTextureInfo)
					vertFormat |= VertexFormats.Texture1;
				// MeshFlags.Managed without the 32-bit flag gives 16-bit indices, which matches
				// the short values written into the index buffer below.
				geometries[i].mesh = new Microsoft.DirectX.Direct3D.Mesh(
					dff.clumps[0].geometryList.geometries[i].triangleCount,
					dff.clumps[0].geometryList.geometries[i].vertexCount,
					MeshFlags.Managed,
					vertFormat,
					((DirectX9GraphicApi)this.brume.GraphicApi).device
					);
				int faceCount = dff.clumps[0].geometryList.geometries[i].triangleCount;
				int vertCount = dff.clumps[0].geometryList.geometries[i].vertexCount;
				GraphicsStream gs = geometries[i].mesh.LockVertexBuffer(0);
				int j;
				// For each vertex this writes three position floats, then three normal floats,
				// four colour bytes and two texture floats when those parts exist, in the same
				// order as vertFormat.
				for (j=0;j<vertCount;j++)
				{
					gs.Write(dff.clumps[0].geometryList.geometries[i].vertexInfos[j].X);
					gs.Write(dff.clumps[0].geometryList.geometries[i].vertexInfos[j].Y);
					gs.Write(dff.clumps[0].geometryList.geometries[i].vertexInfos[j].Z);
					if (dff.clumps[0].geometryList.geometries[i].hasNormalInfo)
					{
						gs.Write(dff.clumps[0].geometryList.geometries[i].normalInfos[j].X);
						gs.Write(dff.clumps[0].geometryList.geometries[i].normalInfos[j].Y);
						gs.Write(dff.clumps[0].geometryList.geometries[i].normalInfos[j].Z);
					}
					if (dff.clumps[0].geometryList.geometries[i].hasColorInfo)
					{
						// Colours are written as four byte components in blue, green, red,
						// alpha order, the memory layout of the packed ARGB Diffuse value.
						gs.Write(dff.clumps[0].geometryList.geometries[i].colorInfos[j].blue);
						gs.Write(dff.clumps[0].geometryList.geometries[i].colorInfos[j].green);
						gs.Write(dff.clumps[0].geometryList.geometries[i].colorInfos[j].red);
						gs.Write(dff.clumps[0].geometryList.geometries[i].colorInfos[j].alpha);
					}
					// tu and tv are written as the single texture coordinate pair declared by
					// Texture1.
					if (dff.clumps[0].geometryList.geometries[i].hasTextureInfo)
					{
						gs.Write(dff.clumps[0].geometryList.geometries[i].textureMappings[j].tu);
						gs.Write(dff.clumps[0].geometryList.geometries[i].textureMappings[j].tv);
					}

				}
				geometries[i].mesh.UnlockVertexBuffer();

				//Calculate BoundingBox.
				BrumeVector[] minPoint = new BrumeVector[dff.clumps[0].geometryList.geometries[i].materialList.materialCount];
				BrumeVector[] maxPoint = new BrumeVector[dff.clumps[0].geometryList.geometries[i].materialList.materialCount];
				geometries[i].positions = new BrumeVector[dff.clumps[0].geometryList.geometries[i].materialList.materialCount];
				gs = geometries[i].mesh.LockIndexBuffer(0);
				short vert1 = 0;
				short vert2 = 0;
				short vert3 = 0;
				short mat   = 0;
				for (j=0; j<faceCount; j++)
				{
					vert1 = dff.clumps[0].geometryList.geometries[i].faceInfos[j].Vertex1;
					vert2 = dff.clumps[0].geometryList.geometries[i].faceInfos[j].Vertex2;
					vert3 = dff.clumps[0].geometryList.geometries[i].faceInfos[j].Vertex3;
					mat   = (short)dff.clumps[0].geometryList.geometries[i].faceInfos[j].Flags;
					// Swapping Y and Z mirrors the model, which reverses which side of a triangle
					// faces out; swapping the first two indices restores the original winding.
					if (invert)
					{
						gs.Write(vert2);
						gs.Write(vert1);
						gs.Write(vert3);
					}
					else
					{
						gs.Write(vert1);
						gs.Write(vert2);
						gs.Write(vert3);
					}

					// Like the per-geometry box, these extremes start at zero, so each material's
					// box also contains the origin.
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert1].X < minPoint[mat].X) minPoint[mat].X = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert1].X;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert2].X < minPoint[mat].X) minPoint[mat].X = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert2].X;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert3].X < minPoint[mat].X) minPoint[mat].X = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert3].X;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert1].X > maxPoint[mat].X) maxPoint[mat].X = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert1].X;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert2].X > maxPoint[mat].X) maxPoint[mat].X = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert2].X;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert3].X > maxPoint[mat].X) maxPoint[mat].X = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert3].X;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert1].Y < minPoint[mat].Y) minPoint[mat].Y = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert1].Y;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert2].Y < minPoint[mat].Y) minPoint[mat].Y = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert2].Y;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert3].Y < minPoint[mat].Y) minPoint[mat].Y = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert3].Y;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert1].Y > maxPoint[mat].Y) maxPoint[mat].Y = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert1].Y;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert2].Y > maxPoint[mat].Y) maxPoint[mat].Y = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert2].Y;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert3].Y > maxPoint[mat].Y) maxPoint[mat].Y = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert3].Y;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert1].Z < minPoint[mat].Z) minPoint[mat].Z = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert1].Z;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert2].Z < minPoint[mat].Z) minPoint[mat].Z = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert2].Z;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert3].Z < minPoint[mat].Z) minPoint[mat].Z = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert3].Z;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert1].Z > maxPoint[mat].Z) maxPoint[mat].Z = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert1].Z;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert2].Z > maxPoint[mat].Z) maxPoint[mat].Z = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert2].Z;
					if (dff.clumps[0].geometryList.geometries[i].vertexInfos[vert3].Z > maxPoint[mat].Z) maxPoint[mat].Z = dff.clumps[0].geometryList.geometries[i].vertexInfos[vert3].Z;
				}

				geometries[i].mesh.UnlockIndexBuffer();
				// The face Flags are also written as the attribute id of each face, so each face's
				// subset matches its material index.
				int[] attributes = geometries[i].mesh.LockAttributeBufferArray(LockFlags.None);
				for (j = 0;j<faceCount;j++)
				{
					attributes[j] = (int)dff.clumps[0].geometryList.geometries[i].faceInfos[j].Flags;
				}
				geometries[i].mesh.UnlockAttributeBuffer(attributes);
				// Each material's centre is its minimum corner plus half the extent; for example,
				// min (-2,0,-1) and max (4,2,1) give a half extent of (3,1,1) and a centre of
				// (1,1,0).
				for (uint j1=0;j1<dff.clumps[0].geometryList.geometries[i].materialList.materialCount;++j1)
				{
					BrumeVector halfExtent = new BrumeVector((maxPoint[j1].X-minPoint[j1].X)/2.0f,(maxPoint[j1].Y-minPoint[j1].Y)/2.0f,(maxPoint[j1].Z-minPoint[j1].Z)/2.0f);
					geometries[i].positions[j1] = minPoint[j1] + halfExtent;
				}
				
				// The adjacency buffer holds three entries per face. Vertices closer than 0.01 are
				// treated as shared, and the attribute sort groups faces into per-material
				// subsets.
				int[] adjInfo = new int[geometries[i].mesh.NumberFaces*3];
				geometries[i].mesh.GenerateAdjacency(0.01f,adjInfo);
				geometries[i].mesh.OptimizeInPlace(MeshFlags.OptimizeAttributeSort,adjInfo);
				// CreateMaterials reads dff, so it has to run before dff is set to null at the end
				// of this method.
				this.CreateMaterials(i);
				if (geometries[i].skinningInfo != null)
				{
					// After the skinned conversion, the alpha array is resized to one entry per
					// bone combination, and every entry takes the value alpha[0] had for the first
					// material.
					this.brume.GraphicApi.TransformToSkinnedMesh(geometries[i]);
					bool alphaInit = geometries[i].alpha[0];
					geometries[i].alpha = new bool[geometries[i].skinningInfo.boneCombinationTable.Length];
					for (int j1=0;j1<geometries[i].skinningInfo.boneCombinationTable.Length;j1++)
						geometries[i].alpha[j1] = alphaInit;
				}
			}
			dff = null;
		}
		/// <summary>
		/// Fills materials, alpha flags, texture keys and, when preloading, textures for geometry i
		/// from its material list; it relies on dff still being loaded.
		/// </summary>
		public void CreateMaterials(int i)
		{
			geometries[i].dwNumMaterials = dff.clumps[0].geometryList.geometries[i].materialList.materialCount;
			geometries[i].meshMaterials  = new BrumeMaterial[geometries[i].dwNumMaterials];
			geometries[i].alpha = new bool[geometries[i].dwNumMaterials];
			for (uint j=0;j<geometries[i].dwNumMaterials;j++)
				geometries[i].alpha[j] = false;
			BrumeMaterial goodmat = null;
			for (uint j=0; j<geometries[i].dwNumMaterials; j++)
			{
				goodmat = null;
				if (goodmat != null) // Already present?
				{
					geometries[i].meshMaterials[j] = goodmat;
					if (dff.clumps[0].geometryList.geometries[i].materialList.materials[j].a < 255)
						geometries[i].alpha[j] = true;
				}
				else
				{
					// Each material gets a fresh BrumeMaterial whose name carries the shared
					// static counter; its ambient and diffuse colours are both set to the
					// material's RGBA.
					geometries[i].meshMaterials[j] = new BrumeMaterial(this.brume, "GTA3VCdffMat" + matId++);
					DrawingColor dc = DrawingColor.FromArgb (
						(int)dff.clumps[0].geometryList.geometries[i].materialList.materials[j].a,
						(int)dff.clumps[0].geometryList.geometries[i].materialList.materials[j].r,
						(int)dff.clumps[0].geometryList.geometries[i].materialList.materials[j].g,
						(int)dff.clumps[0].geometryList.geometries[i].materialList.materials[j].b);
					BrumeMaterial minemat = geometries[i].meshMaterials[j];
					minemat.Ambient = minemat.Diffuse = dc;
					geometries[i].meshMaterials[j] = minemat;
					// Any material alpha below 255 marks that material as needing alpha blending.
					if (dff.clumps[0].geometryList.geometries[i].materialList.materials[j].a < 255)
						geometries[i].alpha[j] = true;
				}
			}
			geometries[i].meshTextures = new BrumeTexture[geometries[i].dwNumMaterials];
			geometries[i].textureNames = new string[geometries[i].dwNumMaterials];
			for (uint j=0;j<geometries[i].dwNumMaterials;j++)
			{
				geometries[i].meshTextures[j] = null;
				geometries[i].textureNames[j] = "";
				if (dff.clumps[0].geometryList.geometries[i].materialList.materials[j].textureCount > 0)
				{
					// Only the first texture entry is used. The key is texture name, slash, mask
					// name, so a texture with an empty mask still gets a key ending in "/".
					string texName	 = dff.clumps[0].geometryList.geometries[i].materialList.materials[j].TextureInfos[0].texName;
					string maskName	 = dff.clumps[0].geometryList.geometries[i].materialList.materials[j].TextureInfos[0].maskName;
					string texMask	 = texName + "/" + maskName;
					geometries[i].textureNames[j] = texMask;

					if (texturePreload)
					{
						BrumeTexture tex=null;
						// If the key is missing from brume.Textures, an error is logged and the
						// slot stays null; a texture that reports alpha also sets that material's
						// alpha flag.
						if (brume.Textures.ContainsKey(texMask))
						{
							tex = brume.Textures[texMask];
							if (tex.HasAlpha)
								geometries[i].alpha[j] = true;
						}
						else
						{
							BrumeLog.error(this,"DffMesh.FirstTimeInit : error finding " + this.name + " texture " + texMask);
						}
						geometries[i].meshTextures[j] = tex;
					}
				}
				// Materials that list more than one texture are only reported in the log.
				if (dff.clumps[0].geometryList.geometries[i].materialList.materials[j].textureCount > 1)
				{
					if (BrumeLog.isInfo)
						BrumeLog.info(this,"More than 1 texture for model " + this.name + " and geometry " + i);
				}
			}

		}
		/// <summary>
		/// Scans the first texture of every material and returns true on the first mask that is
		/// non-empty and flagged with hasAlpha 1, or on any mask longer than three characters even
		/// without the flag. An empty mask never counts; a mask of one to three characters counts
		/// only with the flag.
		/// </summary>
		public bool HasAlpha()
		{
			for (int i=0;i<nbrGeometries;i++)
				for (uint j=0;j<dff.clumps[0].geometryList.geometries[i].materialList.materialCount;j++)
					if (dff.clumps[0].geometryList.geometries[i].materialList.materials[j].textureCount > 0)
					{
						string maskName	 = dff.clumps[0].geometryList.geometries[i].materialList.materials[j].TextureInfos[0].maskName;
						if ((dff.clumps[0].geometryList.geometries[i].materialList.materials[j].TextureInfos[0].hasAlpha==1)
							&& (maskName != ""))
							return true;
						if ((maskName != "")&& (maskName.Length > 3))
							return true;
					}
			return false;
		}
		public override string ToString()
		{
			return "DffMesh name : " + name + " File name : " + meshName + "\nGeometries number = " + nbrGeometries;
		}
		/// <summary>
		/// Maps the bone ids listed below to fixed bone names; any other id gives an empty string.
		/// </summary>
		public string LookupName(int boneId)
		{
			switch (boneId)
			{
				case 0:
					return "Root";
				case 1:
					return "Pelvis";
				case 2:
					return "Spine";
				case 3:
					return "Spine1";
				case 4:
					return "Neck";
				case 5:
					return "Head";
				case 31:
					return "Bip01 L Clavicle";
				case 32:
					return "L UpperArm";
				case 33:
					return "L Forearm";
				case 34:
					return "L Hand";
				case 35:
					return "L Finger";
				case 21:
					return "Bip01 R Clavicle";
				case 22:
					return "R UpperArm";
				case 23:
					return "R Forearm";
				case 24:
					return "R Hand";
				case 25:
					return "R Finger";
				case 41:
					return "L Thigh";
				case 42:
					return "L Calf";
				case 43:
					return "L Foot";
				case 2000:
					return "L Toe0";
				case 51:
					return "R Thigh";
				case 52:
					return "R Calf";
				case 53:
					return "R Foot";
				case 2001:
					return "R Toe0";
				default :
					return "";
			}
		}
		/// <summary>
		/// Swaps rows 2 and 3, then columns 2 and 3 of the 3x3 part, then the Y and Z of the
		/// translation. The result is the same transform expressed with Y and Z exchanged, to match
		/// the vertex swap.
		/// </summary>
		private BrumeMatrix InvertDffMatrix(BrumeMatrix mat)
		{
			BrumeMatrix tempMat = mat;
			float temp = tempMat.M21;
			tempMat.M21 = tempMat.M31;
			tempMat.M31 = temp;
			temp = tempMat.M22;
			tempMat.M22 = tempMat.M32;
			tempMat.M32 = temp;
			temp = tempMat.M23;
			tempMat.M23 = tempMat.M33;
			tempMat.M33 = temp;
			temp = tempMat.M12;
			tempMat.M12 = tempMat.M13;
			tempMat.M13 = temp;
			temp = tempMat.M22;
			tempMat.M22 = tempMat.M23;
			tempMat.M23 = temp;
			temp = tempMat.M32;
			tempMat.M32 = tempMat.M33;
			tempMat.M33 = temp;
			temp = tempMat.M42;
			tempMat.M42 = tempMat.M43;
			tempMat.M43 = temp;
			return tempMat;
		}
	}
}
