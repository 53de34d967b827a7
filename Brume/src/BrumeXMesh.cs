/*
 * Loads a DirectX .X file into Brume mesh structures. The constructor stores the filename and
 * mipmapping flag, registers the mesh, and calls Mesh.LoadHierarchyFromFile with an
 * AllocateHierarchyDerived. The allocator's callbacks create FrameDerived frames and, for each
 * mesh container, a BrumeMeshGeometry that is appended to this mesh's geometries. After loading,
 * the DirectX frame tree becomes a BrumeMeshFrame tree, keyframed animation sets become
 * BrumeAnimation entries with times in seconds, and bone matrices are set up from the root frame.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Brume
{
	public class BrumeXMesh : BrumeComplexMesh
	{
		/// <summary>
		/// RetrieveBrumeFrameHierarchy casts each frame, sibling and child to this type.
		/// </summary>
		public class FrameDerived : Frame
		{
            public FrameDerived()
            { }

            public FrameDerived(string name)
			{
				base.Name = name;
			}
		}

		/// <summary>
		/// Carries the BrumeMeshGeometry built in CreateMeshContainer. The frame conversion reads
		/// the geometry from this container and from each container in its NextContainer chain.
		/// </summary>
		public class MeshContainerDerived : MeshContainer
		{
			public BrumeMeshGeometry geometry;
            
			public MeshContainerDerived()
			{

			}
		}

		public class AllocateHierarchyDerived : AllocateHierarchy
		{
			/// <summary>
			/// The mesh being loaded. The callbacks read its filename, mipmapped flag, brume and
			/// device, and append to its geometries.
			/// </summary>
			private BrumeXMesh brumeMesh;

			public AllocateHierarchyDerived(BrumeXMesh parent)
			{
				this.brumeMesh = parent;
            }

			public override Frame CreateFrame(string name)
			{
                FrameDerived frame = new FrameDerived(name);
                // Frames start as identity. RetrieveBrumeFrameHierarchy copies whatever
                // TransformationMatrix holds after loading into InitialTransformation.
                frame.TransformationMatrix = Matrix.Identity;
				return frame;
            }

            /// <summary>
            /// Builds a BrumeMeshGeometry from one mesh container's mesh, materials and optional
            /// skin information, and registers it on the owning mesh before filling it. It returns
            /// a MeshContainerDerived that carries the geometry back to the loader.
            /// </summary>
            public override MeshContainer CreateMeshContainer(string name, MeshData meshData, ExtendedMaterial[] materials, EffectInstance[] effectInstances, GraphicsStream adjacency, SkinInformation skinInfo)
			{
                // A container without a mesh aborts the whole load with a BrumeException that
                // names the container.
                if (meshData.Mesh == null)
                {
                    throw new BrumeException("BrumeXMesh.CreateMeshContainer : no mesh in Mesh Data for " + name);
                }

                BrumeMeshGeometry geometry = new BrumeMeshGeometry();
				// Geometries are appended in the order the loader delivers containers, and
				// nbrGeometries is kept equal to the list count.
				brumeMesh.geometries.Add(geometry);              
				brumeMesh.nbrGeometries++;
                geometry.meshName = name;
                geometry.meshFilename = brumeMesh.filename;

                // Each geometry takes the mipmapping choice passed to the BrumeXMesh constructor.
                geometry.mipmapped = brumeMesh.mipmapped;
                
                //We check if the loaded mesh has got normals. If it hasnt got normals we generate it
                if ((meshData.Mesh.VertexFormat != VertexFormats.None) && ((meshData.Mesh.VertexFormat & VertexFormats.Normal) == VertexFormats.None))
				{
                    // The clone keeps the mesh options, adds Normal to the vertex format and is
                    // created on the DirectX 9 device. ComputeNormals then fills the new normals.
                    // A vertex format of None is left as loaded.
                    Mesh mesh = meshData.Mesh.Clone(meshData.Mesh.Options.Value, (meshData.Mesh.VertexFormat | VertexFormats.Normal), ((DirectX9GraphicApi)brumeMesh.brume.GraphicApi).device);
					meshData.Mesh = mesh;
					meshData.Mesh.ComputeNormals();
				}
                
                //We fill the geometry structure with infos
                geometry.mesh = meshData.Mesh;
				// Every per-material array is sized by materials.Length, so index i in the
				// textures, materials and alpha arrays refers to the same material.
				geometry.dwNumMaterials = materials.Length;
				geometry.meshTextures = new BrumeTexture[materials.Length];
				geometry.meshMaterials = new BrumeMaterial[materials.Length];

				geometry.alpha = new bool[materials.Length];

                // A single placement at the origin.
                geometry.positions = new BrumeVector[1];
                geometry.positions[0] = new BrumeVector(0, 0, 0);

                geometry.boundingSphereRadius = -1;
                                
                //We set the materials attributes
                for (int i = 0; i < materials.Length; i++)
				{
					geometry.meshMaterials[i] = new BrumeMaterial();
					geometry.meshMaterials[i].Ambient = materials[i].Material3D.Ambient;
					geometry.meshMaterials[i].Diffuse = materials[i].Material3D.Diffuse;
					geometry.meshMaterials[i].Emissive = materials[i].Material3D.Emissive;
					geometry.meshMaterials[i].Specular = materials[i].Material3D.Specular;
					geometry.meshMaterials[i].Power = materials[i].Material3D.SpecularSharpness;

                    // Ambient is then overwritten with Diffuse, so the ambient colour read from
                    // the file is not kept.
                    BrumeMaterial m = geometry.meshMaterials[i];
                    m.Ambient = m.Diffuse;
                    geometry.meshMaterials[i] = m;
													

					// Materials whose diffuse alpha is below 1 are flagged as transparent.
					if (materials[i].Material3D.DiffuseColor.Alpha < 1f)
					{
						geometry.alpha[i] = true;
					}
					else
					{
						geometry.alpha[i] = false;
					}

					// Without a texture filename, the texture slot for that material stays null.
					if (materials[i].TextureFilename != null)
					{
						geometry.meshTextures[i] = brumeMesh.brume.GetTexture(materials[i].TextureFilename);
                    }

                }
                //If it's a skinned mesh it has to be processed
                if (skinInfo != null)
                {
                    // Offset matrices are converted in bone order, and each bone's name is stored
                    // at the same index.
                    geometry.skinningInfo = new SkinningInfo();
                    geometry.skinningInfo.nbrBones = skinInfo.NumberBones;

                    geometry.skinningInfo.offsetMatrices = new BrumeMatrix[skinInfo.NumberBones];
                    geometry.skinningInfo.boneNames = new string[skinInfo.NumberBones];
                    for (int i = 0; i < skinInfo.NumberBones; i++)
                    {
                        geometry.skinningInfo.offsetMatrices[i] = BrumeXMesh.DirectXToBrumeMatrix(skinInfo.GetBoneOffsetMatrix(i));
                        geometry.skinningInfo.boneNames[i] = skinInfo.GetBoneName(i);
                    }

                    // The graphics layer builds the skinned mesh from the geometry and skin data.
                    // The lines after this call read skinningInfo.boneCombinationTable, so the
                    // call must fill it.
                    brumeMesh.brume.GraphicApi.GenerateSkinnedMesh(geometry, skinInfo);
  
                    //We got to sort the alpha array with the computed bone influences
                    bool transparence = geometry.alpha[0];
                    // The alpha array is rebuilt with one entry per bone combination, and every
                    // entry takes the first material's flag. Because alpha[0] is read, a skinned
                    // mesh needs at least one material.
                    geometry.alpha = new bool[geometry.skinningInfo.boneCombinationTable.Length];
                    for (int i = 0; i < geometry.skinningInfo.boneCombinationTable.Length; i++)
                    {
                        geometry.alpha[i] = transparence;
                    }
                }

                // The skin information is stored on the container next to the geometry, which
                // already holds the converted bone data.
                BrumeXMesh.MeshContainerDerived meshContainer = new BrumeXMesh.MeshContainerDerived();
                meshContainer.Name = name;
                meshContainer.geometry = geometry;
                meshContainer.SkinInformation = skinInfo;

                return meshContainer;
			}
		}

        /// <summary>
        /// Copies all sixteen elements to the same row and column, with no transposition or axis
        /// change.
        /// </summary>
        protected static BrumeMatrix DirectXToBrumeMatrix(Matrix matrix)
        {
            BrumeMatrix bmatrix = BrumeMatrix.Identity;

            bmatrix.M11 = matrix.M11;
            bmatrix.M12 = matrix.M12;
            bmatrix.M13 = matrix.M13;
            bmatrix.M14 = matrix.M14;

            bmatrix.M21 = matrix.M21;
            bmatrix.M22 = matrix.M22;
            bmatrix.M23 = matrix.M23;
            bmatrix.M24 = matrix.M24;

            bmatrix.M31 = matrix.M31;
            bmatrix.M32 = matrix.M32;
            bmatrix.M33 = matrix.M33;
            bmatrix.M34 = matrix.M34;

            bmatrix.M41 = matrix.M41;
            bmatrix.M42 = matrix.M42;
            bmatrix.M43 = matrix.M43;
            bmatrix.M44 = matrix.M44;

            return bmatrix;
        }
        
        /// <summary>
        /// The allocator reads both fields during LoadHierarchyFromFile, so the constructor sets
        /// them before loading.
        /// </summary>
        private bool mipmapped;
		private string filename = "";

		public BrumeXMesh(Brume brume, string name, string filename, bool mipmapped)
			: base(brume, name)
		{
			this.filename = filename;
            this.mipmapped = mipmapped;

            // The mesh is registered under its name before any file work, so it stays registered
            // even if loading later throws.
            brume.Meshes.Add(name, this);
            string fullPath = BrumeFileManager.GetFullPathForMesh(filename);

			BrumeXMesh.AllocateHierarchyDerived allocator = new BrumeXMesh.AllocateHierarchyDerived(this);
            
            // The cast requires the graphics API to be a DirectX9GraphicApi. The allocator's
            // callbacks all run during this call, so the geometries exist once it returns.
            AnimationRootFrame root = Mesh.LoadHierarchyFromFile(fullPath, MeshFlags.Managed, ((DirectX9GraphicApi)brume.GraphicApi).device, allocator, null);

            // The frame tree is converted first because the bone setup that follows is passed
            // rootFrame.
            rootFrame = RetrieveBrumeFrameHierarchy((FrameDerived)root.FrameHierarchy);
            firstAnimFrame = rootFrame;
            
            //We convert the animations set of the Mesh Container
            RetrieveBrumeAnimations(root.AnimationController);
            //We compute bone matrices
            this.SetupBoneMatrices(this.rootFrame);
         }

        /// <summary>
        /// Recursively converts a DirectX frame and everything reachable through its sibling and
        /// first-child links into a BrumeMeshFrame tree of the same shape, converting each
        /// transformation matrix. Recursion goes one level deeper per sibling as well as per child,
        /// so a long sibling chain nests as deeply as a long child chain.
        /// </summary>
        private BrumeMeshFrame RetrieveBrumeFrameHierarchy(FrameDerived frame)
        {
            BrumeMeshFrame meshFrame = new BrumeMeshFrame(frame.Name);
            meshFrame.InitialTransformation = DirectXToBrumeMatrix(frame.TransformationMatrix);
          
            if (frame.MeshContainer != null)
            {
                meshFrame.Geometry = ((MeshContainerDerived)frame.MeshContainer).geometry;
                // A chain of containers A -> B -> C on one frame becomes Geometry = A, with
                // A.nextGeometry = B and B.nextGeometry = C.
                MeshContainerDerived nextMC = (MeshContainerDerived)frame.MeshContainer.NextContainer;
                BrumeMeshGeometry previousGeometry = meshFrame.Geometry;
                while (nextMC != null)
                {
                    previousGeometry.nextGeometry = nextMC.geometry;
                    previousGeometry = nextMC.geometry;
                    nextMC = (MeshContainerDerived)nextMC.NextContainer;
                }
            }

            if (frame.FrameSibling != null)
            {
                meshFrame.NextSibling = this.RetrieveBrumeFrameHierarchy((BrumeXMesh.FrameDerived)frame.FrameSibling);
                // A sibling's ParentFrame is set to the frame before it in the sibling chain. A
                // first child's ParentFrame is set to the frame that owns it.
                meshFrame.NextSibling.ParentFrame = meshFrame;
            }

            if (frame.FrameFirstChild != null)
            {
                meshFrame.FirstChild = this.RetrieveBrumeFrameHierarchy((BrumeXMesh.FrameDerived)frame.FrameFirstChild);
                meshFrame.FirstChild.ParentFrame = meshFrame;
            }
            return meshFrame;
        }

        /// <summary>
        /// Converts each keyframed animation set into a BrumeAnimation of type TYPE_RST at the same
        /// index. A null controller leaves animations untouched, and sets of any other kind leave a
        /// null entry.
        /// </summary>
        private void RetrieveBrumeAnimations(AnimationController controller)
        {
            if (controller != null)
            {
                this.animations = new BrumeAnimation[controller.NumberAnimationSets];
                for (int i = 0; i < controller.NumberAnimationSets; i++)
                {
                    AnimationSet set = controller.GetAnimationSet(i);
                    if (set is KeyframedAnimationSet)
                    {
                        KeyframedAnimationSet keyframedAnimSet = (KeyframedAnimationSet)controller.GetAnimationSet(i);
                        
                        this.animations[i] = new BrumeAnimation(BrumeAnimationParams.TYPE_RST);
                        this.animations[i].Name = keyframedAnimSet.Name;
                        // Period is stored unchanged, while the key times below are converted from
                        // source ticks to seconds.
                        this.animations[i].TotalTime = keyframedAnimSet.Period;

                        // For example, 4800 source ticks per second gives a key at tick 9600 a
                        // time of 2.0 seconds.
                        double secondsPerTick = 1d / keyframedAnimSet.SourceTicksPerSecond;
                      
                        // Elements and keys are written in place inside these arrays, which relies
                        // on BrumeAnimatedElement and the key types being value types.
                        this.animations[i].AnimatedElements = new BrumeAnimatedElement[keyframedAnimSet.NumberAnimations];

                        for (int j = 0; j < keyframedAnimSet.NumberAnimations; j++)
                        {
                            this.animations[i].AnimatedElements[j].Name = keyframedAnimSet.GetAnimationName(j);
                            KeyQuaternion[] keyRotations = keyframedAnimSet.GetRotationKeys(j);
                            KeyVector3[] keyScales = keyframedAnimSet.GetScaleKeys(j);
                            KeyVector3[] keyTranslations = keyframedAnimSet.GetTranslationKeys(j);

                            // When a key array is null, that key field is left unset for the
                            // element.
                            if (keyRotations != null)
                            {
                                this.animations[i].AnimatedElements[j].RotationKeys = new BrumeRotationKey[keyRotations.Length];
                                for (int r = 0; r < keyRotations.Length; r++)
                                {
                                    this.animations[i].AnimatedElements[j].RotationKeys[r].Time = keyRotations[r].Time * secondsPerTick;
                                    // W is negated, so each rotation key holds the conjugate of
                                    // the file's quaternion.
                                    this.animations[i].AnimatedElements[j].RotationKeys[r].Rotation = new BrumeQuaternion(keyRotations[r].Value.X, keyRotations[r].Value.Y,
                                        keyRotations[r].Value.Z, -keyRotations[r].Value.W);
                                }
                            }
                            if (keyScales != null)
                            {
                                this.animations[i].AnimatedElements[j].ScaleKeys = new BrumeScaleKey[keyScales.Length];
                                for (int s = 0; s < keyScales.Length; s++)
                                {
                                    this.animations[i].AnimatedElements[j].ScaleKeys[s].Time = keyScales[s].Time * secondsPerTick;
                                    this.animations[i].AnimatedElements[j].ScaleKeys[s].Scale = new BrumeVector(keyScales[s].Value.X, keyScales[s].Value.Y, keyScales[s].Value.Z);
                                }
                            }
                            if (keyTranslations != null)
                            {
                                this.animations[i].AnimatedElements[j].TranslationKeys = new BrumeTranslationKey[keyTranslations.Length];
                                for (int t = 0; t < keyTranslations.Length; t++)
                                {
                                    this.animations[i].AnimatedElements[j].TranslationKeys[t].Time = keyTranslations[t].Time * secondsPerTick;
                                    this.animations[i].AnimatedElements[j].TranslationKeys[t].Translation = new BrumeVector(keyTranslations[t].Value.X, keyTranslations[t].Value.Y,
                                        keyTranslations[t].Value.Z);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
