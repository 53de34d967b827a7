/*
 * Draws a mesh built from a tree of frames, each holding a chain of geometries that are split into
 * subsets and drawn one at a time. RenderFrame walks a frame's geometry chain and RenderGeometry
 * picks the subset count and resets the material cache. RenderSubset then filters by the alpha
 * flags, sets materials and textures only when the cached material changes, draws the subset, and
 * adds its share of vertices and faces to the engine statistics. Skinned geometries take a vertex
 * blending path that loads one world matrix per bone slot; SetupBoneMatrices resolves their bone
 * names to frames beforehand. Selection is drawn either as screen-space edge quads built into
 * temporary buffers (RenderSelected) or as a scaled wireframe (RenderSelectedBasic), and
 * UpdateAlphas fills the per-subset alpha flags that the filtering reads.
 */
using System;
using System.Collections.Generic;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace Brume
{
    /// <summary>
    /// Abstract base for meshes made of several geometries; derived types fill geometries,
    /// nbrGeometries, rootFrame and firstAnimFrame.
    /// </summary>
    public abstract class BrumeComplexMesh : BrumeMesh
    {      
        /// <summary>
        /// With drawOnlyAlphas set, RenderSubset draws only subsets whose geometry.alpha entry is
        /// true; with drawOnlyNonAlphas set, only those whose entry is false. If both are set,
        /// every subset passes the test, the same as when both are clear.
        /// </summary>
        public bool drawOnlyAlphas;
        public bool drawOnlyNonAlphas;
        public bool hasAlphas;
        /// <summary>
        /// Bounds the loops in GetNumFaces and GetNumVertices, so it must not exceed
        /// geometries.Count or the list indexing throws.
        /// </summary>
        protected int nbrGeometries;

        //Root frame
        public BrumeMeshFrame rootFrame;
        //First element of the list
        public BrumeMeshFrame firstAnimFrame;
        //Animations
        public BrumeAnimation[] animations;

        //Texture states
        public BrumeTextureStates TStates = new BrumeTextureStates(0);

        /// <summary>
        /// When false, RenderSubset leaves all material and texture states alone, so a state set by
        /// the caller stays in force; RenderSelectedBasic relies on this.
        /// </summary>
        public bool setMaterials = true;
        
        /// <summary>
        /// Holds every geometry of the mesh; UpdateAlphas goes through all of them, while the
        /// counting methods read only the first nbrGeometries entries.
        /// </summary>
        protected List<BrumeMeshGeometry> geometries = new List<BrumeMeshGeometry>(1);

        public BrumeComplexMesh(Brume brume, string name)
            : base(brume, name)
        {
        }
        /// <summary>
        /// Draws only the geometries chained through nextGeometry on this one frame; it does not
        /// descend into child or sibling frames.
        /// </summary>
        public virtual void RenderFrame(BrumeMeshFrame frame)
        {
            base.Render();
            for (BrumeMeshGeometry curGeom = frame.Geometry; curGeom != null; curGeom = curGeom.nextGeometry)
            {
                RenderGeometry(curGeom);
            }
        }
        /// <summary>
        /// Unskinned geometry has one subset per material, while skinned geometry has one subset
        /// per bone combination. previousMaterial is reset to -1 so the first subset of each
        /// geometry always sets its own material, even if the last geometry ended with the same
        /// index.
        /// </summary>
        public virtual void RenderGeometry(BrumeMeshGeometry geometry)
        {
            int nbrSubsets = -1;
            if (geometry.skinningInfo == null)
                nbrSubsets = geometry.dwNumMaterials;
            else
                nbrSubsets = geometry.skinningInfo.boneCombinationTable.Length;

            previousMaterial = -1;
            for (int k = 0; k < nbrSubsets; k++)
            {
                RenderSubset(geometry, k);
            }
        }
        public virtual void RenderSubset(BrumeMeshGeometry geometry, int subset)
        {
            // Worked case: with drawOnlyAlphas true, drawOnlyNonAlphas false and alpha[subset]
            // false, all three clauses fail and the subset is skipped, and its vertices and faces
            // are not counted in the statistics either.
            if ((drawOnlyAlphas == false && drawOnlyNonAlphas == false) || (drawOnlyAlphas == true && geometry.alpha[subset] == true) || (drawOnlyNonAlphas == true && geometry.alpha[subset] == false))
            {
                //SHALLOW SKINNING
                int nbrSubsets = geometry.dwNumMaterials;
                // Unskinned path: the subset index is used directly as the material and texture
                // index.
                if (geometry.skinningInfo == null)
                {
                    if (setMaterials)
                    {
                        // States are set only when the subset index differs from the last one set,
                        // so a repeated call for the same subset skips the redundant material and
                        // texture changes.
                        if ((previousMaterial == -1) || (previousMaterial != subset))
                        {
                            // A null material, or one that is already the engine's current
                            // material, leaves the current material in place.
                            if (geometry.meshMaterials[subset] != null && geometry.meshMaterials[subset] != brume.EngineRenderStates.material)
                            {
                                brume.GraphicApi.SetMaterial(geometry.meshMaterials[subset]);
                            }

                            //compute the object texture states (TStates) using the engine texture state (EngineTStates)
                            brume.ComputeObjectTextureStates(0, geometry.meshTextures[subset], brume.EngineRenderStates.Texture[0], TStates, brume.EngineRenderStates.TextureStates[0]);

                            // Texture stages above 0 that still hold a texture are cleared, so
                            // layers left by earlier drawing are not combined with this subset's
                            // texture; empty stages are not touched.
                            for (int i = 1; i < brume.EngineRenderStates.Texture.Length; i++)
                            {
                                if (brume.EngineRenderStates.Texture[i] != null)
                                {
                                    brume.GraphicApi.SetTexture(i, null);
                                }

                            }
                            previousMaterial = subset;
                        }
                    }
                    // The subset is drawn whether or not setMaterials allowed any state changes.
                    brume.GraphicApi.DrawMeshSubset(geometry, subset);
                }
                //DEEP SKINNING
                else
                {
                    // Reassigned so the statistics below divide by the number of bone-combination
                    // subsets, not by the number of materials.
                    nbrSubsets = geometry.skinningInfo.boneCombinationTable.Length;
                    int numInfl = 0;
                    BoneCombination[] brc = geometry.skinningInfo.boneCombinationTable;
                    // numInfl ends as the highest slot index that holds a bone. Example:
                    // MaxFaceInfl 4 and BoneId {3, 7, -1, -1} give numInfl 1, which needs 2 blend
                    // matrices.
                    for (int infl = 0; infl < geometry.skinningInfo.MaxFaceInfl; infl++)
                    {
                        if (brc[subset].BoneId[infl] != -1)
                        {
                            numInfl = infl;
                        }
                    }
                    // If the card offers fewer blend matrices than the subset needs, an error is
                    // logged and the subset is not drawn, although its statistics are still added
                    // below.
                    if (brume.GraphicCardCaps.MaxVertexBlendMatrices >= numInfl + 1)
                    {
                        BrumeMatrix[] offsetMatrices = geometry.skinningInfo.offsetMatrices;
                        BrumeMatrix finalMatrix;
                        int boneId = -1;
                        for (int ib = 0; ib <= geometry.skinningInfo.MaxFaceInfl - 1; ib++)
                        {
                            boneId = brc[subset].BoneId[ib];
                            if (boneId != -1)
                            {
                                // The bone's offset matrix comes first and the bone's world
                                // transformation second. The product goes into the world-matrix
                                // slot matching the BoneId slot, so vertex weights in slot ib pick
                                // up this bone.
                                finalMatrix = offsetMatrices[boneId] * geometry.skinningInfo.skinningBuffer[boneId].WorldTransformation;
                                brume.GraphicApi.SetWorldMatrixByIndex(ib, finalMatrix);
                            }
                        }
                        // The highest used slot index is passed as the blend setting; it is reset
                        // to 0 after the draw.
                        brume.GraphicApi.SetVertexBlend(numInfl);
                        if (setMaterials)
                        {
                            // Here the cache is keyed by the bone combination's AttributeId, which
                            // is a material index, whereas the unskinned path stores the subset
                            // index in the same field.
                            if ((previousMaterial == -1) || ((previousMaterial != -1) && (previousMaterial != brc[subset].AttributeId)))
                            {
                                if (geometry.meshMaterials[brc[subset].AttributeId] != null)
                                {
                                    brume.GraphicApi.SetMaterial(geometry.meshMaterials[brc[subset].AttributeId]);
                                }
                                else
                                {
                                    // Unlike the unskinned path, a null material is replaced by
                                    // the engine's default material instead of keeping whatever
                                    // was set before.
                                    brume.GraphicApi.SetMaterial(brume.DefaultMaterial);
                                }
                                if (geometry.meshTextures[brc[subset].AttributeId] == null)
                                {
                                    brume.GraphicApi.SetTexture(0, null);
                                }
                                else
                                {
                                    brume.GraphicApi.SetTexture(0, geometry.meshTextures[brc[subset].AttributeId]);
                                }
                                previousMaterial = brc[subset].AttributeId;
                            }
                        }

                        //turn off all the extra texture layers, by setting them to null
                        for (int i = 1; i < brume.EngineRenderStates.Texture.Length; i++)
                        {
                            if (brume.EngineRenderStates.Texture[i] != null)
                            {
                                brume.GraphicApi.SetTexture(i, null);
                            }
                        }

                        //render the indivual subsets of this mesh               
                        ((BaseMesh)geometry.mesh).DrawSubset(subset);

                        // Blending is switched off again so that later unskinned draws are not
                        // blended with the bone matrices left in the slots.
                        brume.GraphicApi.SetVertexBlend(0);
                    }
                    else
                    {
                        BrumeLog.error(this, "Max number of blended vertices reached for mesh " + geometry.meshFilename + " subset " + subset);
                    }
                }
                // Guards the divisions against a geometry with zero subsets. Each subset adds an
                // equal share: 1200 vertices over 3 subsets adds 400 per subset. Integer division
                // truncates, so 1000 over 3 adds 333 each, 999 in total.
                if (nbrSubsets <= 0)
                    nbrSubsets = 1;
                brume.Statistics.nbrVertices += GetNumVertices(geometry) / nbrSubsets;
                brume.Statistics.nbrFaces += GetNumFaces(geometry) / nbrSubsets;
            }
        }
        /// <summary>
        /// Sums face counts over the first nbrGeometries geometries; a geometry without a mesh
        /// counts as 0.
        /// </summary>
        public override int GetNumFaces()
        {
            int result = 0;
            for (int i = 0; i < nbrGeometries; i++)
            {
                if (geometries[i].mesh != null)
                    result += geometries[i].mesh.NumberFaces;
            }
            return result;
        }
        /// <summary>
        /// Same summation as GetNumFaces, but over vertex counts.
        /// </summary>
        public override int GetNumVertices()
        {
            int result = 0;
            for (int i = 0; i < nbrGeometries; i++)
            {
                if (geometries[i].mesh != null)
                    result += geometries[i].mesh.NumberVertices;
            }
            return result;
        }
        /// <summary>
        /// Per-geometry count used by RenderSubset; a geometry without a mesh gives 0, which
        /// divides to 0.
        /// </summary>
        public int GetNumFaces(BrumeMeshGeometry geo)
        {
            int result = 0;
            if (geo.mesh != null)
                result = geo.mesh.NumberFaces;

            return result;
        }
        public int GetNumVertices(BrumeMeshGeometry geo)
        {
            int result = 0;
            if (geo.mesh != null)
                result = geo.mesh.NumberVertices;

            return result;
        }
        /// <summary>
        /// Walks the frame tree recursively through the frame's geometry, then its sibling chain,
        /// then its children. Each sibling adds a recursion level, so a long sibling chain deepens
        /// the stack. Only the frame's first geometry is handled here, not the rest of its
        /// nextGeometry chain.
        /// </summary>
        protected void SetupBoneMatrices(BrumeMeshFrame frame)
        {
            if (frame.Geometry != null)
            {
                SetupBoneMatrices(frame.Geometry);
            }

            if (frame.NextSibling != null)
            {
                SetupBoneMatrices(frame.NextSibling);
            }

            if (frame.FirstChild != null)
            {
                SetupBoneMatrices(frame.FirstChild);
            }
        }
        /// <summary>
        /// Builds the bone-to-frame table for a skinned geometry by looking up each bone name under
        /// firstAnimFrame, so firstAnimFrame must be set first. A name that is not found throws
        /// ArgumentException and leaves the table partly filled.
        /// </summary>
        private void SetupBoneMatrices(BrumeMeshGeometry geometry)
        {

            if (geometry.skinningInfo != null)
            {
                int nbrBones = geometry.skinningInfo.nbrBones;
                geometry.skinningInfo.frames = new BrumeMeshFrame[nbrBones];
                for (int i = 0; i < nbrBones; i++)
                {
                    BrumeMeshFrame frame = firstAnimFrame.Find(geometry.skinningInfo.boneNames[i]);
                    if (frame == null)
                        throw new ArgumentException();

                    geometry.skinningInfo.frames[i] = frame;
                }
            }

        }

        //select / rollover graphic stuff

        public void RenderSelected(BrumeMeshGeometry geo, float width, Color col)
        {
            // The direct device access means this method works only when GraphicApi is a
            // DirectX9GraphicApi; any other backend makes the cast throw.
            Device device = ((DirectX9GraphicApi)brume.GraphicApi).device;

            // The outline is drawn with the stencil test set to Equal. Every exit path below
            // disables stencil and sets the function back to Always.
            device.RenderState.StencilFunction = Compare.Equal;
            BrumeMatrix oldWorld = brume.GraphicApi.GetWorld();
            // The outline quads are built in world space, and the inverse of the current world
            // matrix brings them back to local space, because the draw still goes through the
            // current world matrix.
            BrumeMatrix inverseWorld = oldWorld;
            inverseWorld.Invert();
            IndexBuffer ib = geo.mesh.IndexBuffer;
            VertexBuffer vb = geo.mesh.VertexBuffer;


            // Each face yields 3 edge quads of 4 vertices (12) and 3 quads of 6 indices plus 3
            // corner triangles of 3 indices (27), which is 9 triangles. Example: 100 faces give
            // 1200 vertices, 2700 indices and 900 triangles.
            int numPrimVertex = geo.mesh.NumberFaces * 12;
            int numPrimIndex = geo.mesh.NumberFaces * 27;

            // If the generated outline exceeds what the card can draw in one call, or what 16-bit
            // indices reach (more than 5461 faces), the thin wireframe is drawn in a more opaque
            // red instead, after the stencil state has been restored.
            if ((numPrimIndex / 3 > brume.GraphicCardCaps.MaxPrimitiveCount) || (numPrimVertex > brume.GraphicCardCaps.MaxPrimitiveCount) || (numPrimVertex > 65536))
            {
                // Stencil is restored before the fallback so the wireframe is not clipped by the
                // stencil test.
                device.RenderState.StencilEnable = false;
                device.RenderState.StencilFunction = Compare.Always;
                RenderSelectedBasic(geo, width, Color.FromArgb(100, Color.Red)); //draw something not so nice.
                return;
            }


            Array src = null;
            // The source vertex buffer is locked as an array of the CustomVertex struct matching
            // its format. Seven formats are recognised; any other leaves src null and leads to the
            // faint fallback at the end.
            if (geo.mesh.VertexFormat == (VertexFormats.Diffuse | VertexFormats.Position))
            {
                src = vb.Lock(0, typeof(CustomVertex.PositionColored), 0, geo.mesh.NumberVertices);
            }
            else if ((int)geo.mesh.VertexFormat == (int)(VertexFormats.Texture1 | VertexFormats.Position | VertexFormats.Diffuse))
            {
                src = vb.Lock(0, typeof(CustomVertex.PositionColoredTextured), 0, geo.mesh.NumberVertices);
            }
            else if (geo.mesh.VertexFormat == (VertexFormats.Normal | VertexFormats.Position))
            {
                src = vb.Lock(0, typeof(CustomVertex.PositionNormal), 0, geo.mesh.NumberVertices);
            }
            else if (geo.mesh.VertexFormat == (VertexFormats.Normal | VertexFormats.Diffuse | VertexFormats.Position))
            {
                src = vb.Lock(0, typeof(CustomVertex.PositionNormalColored), 0, geo.mesh.NumberVertices);
            }
            else if ((int)geo.mesh.VertexFormat == (int)(VertexFormats.Normal | VertexFormats.Texture1 | VertexFormats.Position))
            {
                src = vb.Lock(0, typeof(CustomVertex.PositionNormalTextured), 0, geo.mesh.NumberVertices);
            }
            else if (geo.mesh.VertexFormat == (VertexFormats.Position))
            {
                src = vb.Lock(0, typeof(CustomVertex.PositionOnly), 0, geo.mesh.NumberVertices);
            }
            else if ((int)geo.mesh.VertexFormat == (int)(VertexFormats.Position | VertexFormats.Texture1))
            {
                src = vb.Lock(0, typeof(CustomVertex.PositionTextured), 0, geo.mesh.NumberVertices);
            }

            if (src != null)
            {
                // Temporary buffers sized exactly for the outline are created on every call and
                // disposed right after the draw.
                VertexBuffer dest = new VertexBuffer(typeof(CustomVertex.PositionColored), numPrimVertex, device, Usage.WriteOnly, VertexFormats.Diffuse | VertexFormats.Position, Pool.Default);
                IndexBuffer dest_ib = new IndexBuffer(typeof(short), numPrimIndex, device, Usage.WriteOnly, Pool.Default);
                // Locking with offset and size 0 maps the whole buffer.
                CustomVertex.PositionColored[] dest_buffer = (CustomVertex.PositionColored[])dest.Lock(0, 0);
                short[] dest_ib_buffer = (short[])dest_ib.Lock(0, 0);
                // The source indices are read as unsigned 16-bit values, three per face.
                short[] source_ib_buffer = (short[])ib.Lock(0, typeof(short), LockFlags.ReadOnly, geo.mesh.NumberFaces * 3);



                // View, inverse view and projection are handed to ComputeScreenQuad together with
                // the edge end points and width; the four corners it writes into the line array
                // are then treated as world-space points.
                BrumeMatrix view = brume.ActiveCamera.ViewMatrix;
                BrumeMatrix invView = view;
                invView.Invert();
                BrumeMatrix proj = brume.ActiveCamera.ProjectionMatrix;

                int argb = col.ToArgb();

                BrumeVector vertex1, vertex2, vertex3;
                vertex1 = new BrumeVector();
                vertex2 = new BrumeVector();
                vertex3 = new BrumeVector();
                BrumeVector[] lineAB;
                BrumeVector[] lineBC;
                BrumeVector[] lineCA;
                lineAB = new BrumeVector[4];
                lineBC = new BrumeVector[4];
                lineCA = new BrumeVector[4];

                int i = 0;
                int j = 0;
                // Starts empty and is passed by reference on every ComputeScreenQuad call, so
                // whatever it holds carries over from one edge to the next.
                float[] cornerCoefs = new float[0];

                // a advances three indices per face, so a / 3 is the face number and (a / 3) * 12
                // is the first vertex of that face's block. Example: the face at a = 6 is face 2
                // and uses vertices 24 to 35.
                for (int a = 0; a < geo.mesh.NumberFaces * 3; a += 3)
                {
                    // The casts through ushort make indices above 32767 read as positive values
                    // instead of negative ones.
                    int vert1 = (int)(ushort)source_ib_buffer[a];
                    int vert2 = (int)(ushort)source_ib_buffer[a + 1];
                    int vert3 = (int)(ushort)source_ib_buffer[a + 2];

                    // The struct type is tested on the first vertex only and the same cast is
                    // applied to all three, since a locked array holds one vertex type.
                    if (src.GetValue(vert1) is CustomVertex.PositionColored)
                    {
                        vertex1 = DirectXToBrumeVector(((CustomVertex.PositionColored)src.GetValue(vert1)).Position);
                        vertex2 = DirectXToBrumeVector(((CustomVertex.PositionColored)src.GetValue(vert2)).Position);
                        vertex3 = DirectXToBrumeVector(((CustomVertex.PositionColored)src.GetValue(vert3)).Position);
                    }
                    else if (src.GetValue(vert1) is CustomVertex.PositionColoredTextured)
                    {
                        vertex1 = DirectXToBrumeVector(((CustomVertex.PositionColoredTextured)src.GetValue(vert1)).Position);
                        vertex2 = DirectXToBrumeVector(((CustomVertex.PositionColoredTextured)src.GetValue(vert2)).Position);
                        vertex3 = DirectXToBrumeVector(((CustomVertex.PositionColoredTextured)src.GetValue(vert3)).Position);
                    }
                    else if (src.GetValue(vert1) is CustomVertex.PositionNormal)
                    {
                        vertex1 = DirectXToBrumeVector(((CustomVertex.PositionNormal)src.GetValue(vert1)).Position);
                        vertex2 = DirectXToBrumeVector(((CustomVertex.PositionNormal)src.GetValue(vert2)).Position);
                        vertex3 = DirectXToBrumeVector(((CustomVertex.PositionNormal)src.GetValue(vert3)).Position);
                    }
                    else if (src.GetValue(vert1) is CustomVertex.PositionNormalColored)
                    {
                        vertex1 = DirectXToBrumeVector(((CustomVertex.PositionNormalColored)src.GetValue(vert1)).Position);
                        vertex2 = DirectXToBrumeVector(((CustomVertex.PositionNormalColored)src.GetValue(vert2)).Position);
                        vertex3 = DirectXToBrumeVector(((CustomVertex.PositionNormalColored)src.GetValue(vert3)).Position);
                    }
                    else if (src.GetValue(vert1) is CustomVertex.PositionNormalTextured)
                    {
                        vertex1 = DirectXToBrumeVector(((CustomVertex.PositionNormalTextured)src.GetValue(vert1)).Position);
                        vertex2 = DirectXToBrumeVector(((CustomVertex.PositionNormalTextured)src.GetValue(vert2)).Position);
                        vertex3 = DirectXToBrumeVector(((CustomVertex.PositionNormalTextured)src.GetValue(vert3)).Position);
                    }
                    else if (src.GetValue(vert1) is CustomVertex.PositionOnly)
                    {
                        vertex1 = DirectXToBrumeVector(((CustomVertex.PositionOnly)src.GetValue(vert1)).Position);
                        vertex2 = DirectXToBrumeVector(((CustomVertex.PositionOnly)src.GetValue(vert2)).Position);
                        vertex3 = DirectXToBrumeVector(((CustomVertex.PositionOnly)src.GetValue(vert3)).Position);
                    }
                    else if (src.GetValue(vert1) is CustomVertex.PositionTextured)
                    {
                        vertex1 = DirectXToBrumeVector(((CustomVertex.PositionTextured)src.GetValue(vert1)).Position);
                        vertex2 = DirectXToBrumeVector(((CustomVertex.PositionTextured)src.GetValue(vert2)).Position);
                        vertex3 = DirectXToBrumeVector(((CustomVertex.PositionTextured)src.GetValue(vert3)).Position);
                    }

                    //Compute back to world
                    vertex1 = BrumeVector.Transform(vertex1, oldWorld);
                    vertex2 = BrumeVector.Transform(vertex2, oldWorld);
                    vertex3 = BrumeVector.Transform(vertex3, oldWorld);

                    {
                        //get stuff in screen coords
                        ComputeScreenQuad(invView, view, proj, ref lineAB, ref cornerCoefs, vertex1, vertex2, width, true);
                        //go back in local coords
                        for (int k = 0; k < 4; k++)
                        {
                            //computing inverse world transform
                            lineAB[k] = BrumeVector.Transform(lineAB[k], inverseWorld);
                        }
                        //computing line AB
                        dest_buffer[j].Position = BrumeToDirectXVector(lineAB[0]);
                        // Every corner gets the same packed color, and with lighting off for the
                        // draw that color is what appears on screen.
                        dest_buffer[j++].Color = argb;
                        dest_buffer[j].Position = BrumeToDirectXVector(lineAB[1]);
                        dest_buffer[j++].Color = argb;
                        dest_buffer[j].Position = BrumeToDirectXVector(lineAB[2]);
                        dest_buffer[j++].Color = argb;
                        dest_buffer[j].Position = BrumeToDirectXVector(lineAB[3]);
                        dest_buffer[j++].Color = argb;

                        // Two triangles, (0,2,1) and (1,2,3), cover the AB quad, which uses the
                        // block's vertices 0 to 3.
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 0);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 2);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 1);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 1);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 2);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 3);

                        //bloc 2
                        ComputeScreenQuad(invView, view, proj, ref lineBC, ref cornerCoefs, vertex2, vertex3, width, true);
                        //go back in local coords
                        for (int k = 0; k < 4; k++)
                        {
                            //computing inverse world transform
                            lineBC[k] = BrumeVector.Transform(lineBC[k], inverseWorld);
                        }
                        //line bc
                        dest_buffer[j].Position = BrumeToDirectXVector(lineBC[0]);
                        dest_buffer[j++].Color = argb;
                        dest_buffer[j].Position = BrumeToDirectXVector(lineBC[1]);
                        dest_buffer[j++].Color = argb;
                        dest_buffer[j].Position = BrumeToDirectXVector(lineBC[2]);
                        dest_buffer[j++].Color = argb;
                        dest_buffer[j].Position = BrumeToDirectXVector(lineBC[3]);
                        dest_buffer[j++].Color = argb;
                        // The BC quad uses vertices 4 to 7 of the block, with the same
                        // two-triangle pattern offset by 4.
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 4);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 4 + 2);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 4 + 1);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 4 + 1);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 4 + 2);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 4 + 3);

                        //bloc 3
                        ComputeScreenQuad(invView, view, proj, ref lineCA, ref cornerCoefs, vertex3, vertex1, width, true);
                        //go back in local coords
                        for (int k = 0; k < 4; k++)
                        {
                            //computing inverse world transform
                            lineCA[k] = BrumeVector.Transform(lineCA[k], inverseWorld);
                        }
                        //line ca
                        dest_buffer[j].Position = BrumeToDirectXVector(lineCA[0]);
                        dest_buffer[j++].Color = argb;
                        dest_buffer[j].Position = BrumeToDirectXVector(lineCA[1]);
                        dest_buffer[j++].Color = argb;
                        dest_buffer[j].Position = BrumeToDirectXVector(lineCA[2]);
                        dest_buffer[j++].Color = argb;
                        dest_buffer[j].Position = BrumeToDirectXVector(lineCA[3]);
                        dest_buffer[j++].Color = argb;
                        // The CA quad uses vertices 8 to 11 of the block, offset by 8.
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 8);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 8 + 2);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 8 + 1);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 8 + 1);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 8 + 2);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 8 + 3);

                        //corners
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 0 + 0);
                        // Together with the line above, this starts the first corner triangle,
                        // which joins AB corners 0 and 1 with CA corner 2 (block vertex 10) at
                        // vertex A, so no gap shows where the two edges meet.
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 0 + 1);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 8 + 2);

                        // The second corner triangle fills the gap at vertex B, using AB corners 2
                        // and 3 (block vertices 2 and 3) and BC corner 0 (block vertex 4).
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 2 + 0);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 4 + 0);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 3);

                        // The third corner triangle fills the gap at vertex C, using CA corners 1
                        // and 0 (block vertices 9 and 8) and BC corner 2 (block vertex 6).
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 8 + 1);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 4 + 2);
                        dest_ib_buffer[i++] = (short)(((a / 3) * 12) + 8 + 0);
                    }
                }

                // Both source buffers are unlocked, and the destination buffers too, before the
                // destination buffers are bound as stream and indices.
                vb.Unlock();
                ib.Unlock();
                dest_ib.Unlock();
                dest.Unlock();
                // Lighting is turned off so the vertex color is drawn as is; the previous setting
                // is put back right after the draw.
                bool setWasLighted = brume.EngineRenderStates.Lighted;
                brume.GraphicApi.SetLighted(false);
                device.SetStreamSource(0, dest, 0);
                device.VertexFormat = VertexFormats.Diffuse | VertexFormats.Position;
                device.Indices = dest_ib;
                int numPrims = numPrimIndex / 3;
                // Draws all 12 vertices per face as 9 triangles per face, in a single call.
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, numPrimVertex, 0, numPrims);
                brume.GraphicApi.SetLighted(setWasLighted);
                dest_ib.Dispose();
                dest.Dispose();
                device.RenderState.StencilEnable = false;
                device.RenderState.StencilFunction = Compare.Always;
            }
            else
            {
                // Reached only for an unsupported vertex format, and drawn in a fainter red (alpha
                // 25) than the size fallback (alpha 100).
                device.RenderState.StencilEnable = false;
                device.RenderState.StencilFunction = Compare.Always;
                RenderSelectedBasic(geo, width, Color.FromArgb(25, Color.Red)); //draw something not so nice.
            }
        }
        //basic wireframe, was used for selection before.
        public void RenderSelectedBasic(BrumeMeshGeometry geo, float width, Color col)
        {
            // The diagonal entries M11, M22 and M33 of a copy of the world matrix are multiplied
            // by width. With width 1.05 and an identity world, the geometry is drawn 5 percent
            // larger around its origin.
            BrumeMatrix oldWorld = brume.GraphicApi.GetWorld();
            BrumeMatrix newWorld = oldWorld;
            newWorld.M11 *= width;
            newWorld.M22 *= width;
            newWorld.M33 *= width;
            bool setWasLighted = brume.EngineRenderStates.Lighted;
            BrumeRenderParams setWireframe = brume.EngineRenderStates.FillMode;
            BrumeRenderParams setTransparency = brume.EngineRenderStates.AlphaBlending;
            // Lighting is turned on so the selection material's color shows on the wireframe.
            brume.GraphicApi.SetLighted(true);
            brume.GraphicApi.SetFillMode(BrumeRenderParams.FILL_WIREFRAME);
            brume.GraphicApi.SetWorld(newWorld);
            BrumeMaterial mat = null;
            // When a material with this name is already present, its existing settings are used
            // and col is not applied.
            if (brume.Materials.ContainsKey("BrumeComplexMeshSelection"))
                mat = brume.Materials["BrumeComplexMeshSelection"];
            else
            {
                mat = new BrumeMaterial(brume, "BrumeComplexMeshSelection");
                mat.SetGlobalReflection(col.R, col.G, col.B);
                mat.SetGlobalTransparency(col.A);
            }
            brume.GraphicApi.SetMaterial(mat);
            // With setMaterials false, RenderSubset keeps the selection material on every subset
            // instead of each subset's own material.
            setMaterials = false;
            // The statistics are saved before the draw and restored after it.
            int nbrVertices = brume.Statistics.nbrVertices, nbrFaces = brume.Statistics.nbrFaces;
            RenderGeometry(geo);
            setMaterials = true;
            // The statistics added by RenderGeometry for this geometry are taken back, so the
            // outline pass is not counted as normal drawing.
            brume.Statistics.nbrVertices = nbrVertices;
            brume.Statistics.nbrFaces = nbrFaces;
            // Lighting, fill mode, world matrix and alpha blending are put back to the values
            // saved at the start of the method.
            brume.GraphicApi.SetLighted(setWasLighted);
            brume.GraphicApi.SetFillMode(setWireframe);
            brume.GraphicApi.SetWorld(oldWorld);
            brume.GraphicApi.SetAlphaBlending(setTransparency);
        }
        /// <summary>
        /// Marks a subset as alpha when its material's ambient alpha is below 255. Example: an
        /// alpha of 128 gives true, while 255 or a null material gives false. alpha must be at
        /// least as long as meshMaterials.
        /// </summary>
        public override void UpdateAlphas()
        {
            foreach(BrumeMeshGeometry geo in geometries)
            {
                for (int n = 0; n < geo.meshMaterials.Length; n++)
                {
                    if (geo.meshMaterials[n] != null && geo.meshMaterials[n].Ambient.A < 255)
                        geo.alpha[n] = true;
                    else
                        geo.alpha[n] = false;
                }
            }
        }
        /// <summary>
        /// Returns the list itself, so changes a caller makes to it change this mesh's geometries.
        /// </summary>
        public List<BrumeMeshGeometry> GetGeometries()
        {
            return geometries;
        }
        /// <summary>
        /// Copies X, Y and Z into a DirectX vector for writing into the vertex buffer.
        /// </summary>
        Vector3 BrumeToDirectXVector(BrumeVector vector)
        {
            return new Vector3() {X=vector.X, Y=vector.Y, Z=vector.Z};
        }
        /// <summary>
        /// Copies X, Y and Z from a DirectX vector so the engine's transforms can be applied.
        /// </summary>
        BrumeVector DirectXToBrumeVector(Vector3 vector)
        {
            return new BrumeVector() { X = vector.X, Y = vector.Y, Z = vector.Z };
        }
    }
}
