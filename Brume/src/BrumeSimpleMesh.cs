using System;
using System.Drawing;

namespace Brume
{


    /// <summary>
    /// Base for meshes whose vertex and index arrays are built on the CPU and handed to a DirectX 9
    /// implementation, which owns the GPU buffers.
    /// </summary>
    public abstract class BrumeSimpleMesh : BrumeMesh
    {
        #region Properties

        /// <summary>
        /// Declaration of vetices.
        /// </summary>
        public BrumeVertexDeclaration VertexDeclaration;

        /// <summary>
        /// Indicates whether the vertex buffer can be filled up again or not.
        /// </summary>
        private bool vbDynamic;
        /// <summary>
        /// Indicates whether the index buffer can be filled up again or not.
        /// </summary>
        private bool ibDynamic;

        public override bool VbDynamic
        {
            get
            {
                return vbDynamic;
            }
            set
            {
                vbDynamic = value;
            }
        }
        public override bool IbDynamic
        {
            get
            {
                return ibDynamic;
            }
            set
            {
                ibDynamic = value;
            }
        }

        /// <summary>
        /// Initial size of mesh.
        /// </summary>
        public float InitialSize
        {
            get
            {
                return initialSize;
            }
            set
            {
                initialSize = value;
            }
        }
        

        public int StartVertex;
        /// <summary>
        /// May not be 0 if first indexes are excluded
        /// </summary>
        public int MinVertexIndex;

        /// <summary>
        /// Number of vertices, may be more than vertices effectively used in 
        /// case of strip primitives.
        /// </summary>
        public int NbrVertices;

        /// <summary>
        /// Number of indices.
        /// </summary>
        public int NbrIndices;

        /// <summary>
        /// Indice to first vertice
        /// </summary>
        public int StartIndex;


        /// <summary>
        /// Type of primitive used with this mesh.
        /// </summary>
        public BrumePrimitiveType PrimitiveType = BrumePrimitiveType.LineList;


        /// <summary>
        /// Number of primitives that will be drawn
        /// </summary>
        public int PrimitiveCount;

        /// <summary>
        /// Initial size of mesh.
        /// </summary>
        protected float initialSize = 0.5f;

        #endregion

        #region Internals variables

        /// <summary>
        /// Created in the constructor and released in Destroy; every buffer read, write and draw
        /// goes through it.
        /// </summary>
        BrumeMeshImplementation meshImpl;

        #endregion

        #region Constructors

        public BrumeSimpleMesh (Brume brume, string name) : base (brume, name)
        {
            meshImpl = new DirectX9MeshImplementation (brume);
        }

        #endregion

        public override void Render ()
        {
            base.Render ();
            // Statistics grow only when the implementation reports that it drew something, so a
            // failed draw leaves the vertex and face counts unchanged.
            if (meshImpl.Render (this))
            {
                brume.Statistics.nbrVertices += GetNumVertices ();
                brume.Statistics.nbrFaces += GetNumFaces ();
            }
        }

        public override void Destroy ()
        {
            base.Destroy ();
            meshImpl.Dispose ();
        }

        public override int GetNumVertices ()
        {
            // Reports the declared vertex count, which for strip primitives may exceed the
            // vertices actually drawn.
            return NbrVertices;
        }

        /// <summary>
        /// Return number of faces used to draw mesh.
        /// </summary>
        /// <returns></returns>
        public override int GetNumFaces ()
        {
            // One face per primitive, so for a triangle list this equals NbrIndices / 3.
            return PrimitiveCount;
        }

        /// <summary>
        /// Return number of indices to draw mesh.
        /// </summary>
        /// <returns></returns>
        public override int GetNumIndexes ()
        {
            return NbrIndices;
        }
        public override Array GetVertexBuffer (Type vertexType)
        {
            // Buffers that are not dynamic cannot be read back, and callers get null instead.
            if (VbDynamic)
            {
                return meshImpl.GetVertexBuffer (vertexType);
            }
            return null;
        }
        public override void SetVertexBuffer (Array vertices)
        {
            // For a buffer that is not dynamic the write is silently ignored, with no exception.
            if (VbDynamic)
            {
                meshImpl.SetVertexBuffer (vertices);
            }
        }
        public override Array GetIndexBuffer ()
        {
            if (IbDynamic)
            {
                return meshImpl.GetIndexBuffer ();
            }
            return null;
        }
        public override void SetIndexBuffer (Array indexes)
        {
            if (IbDynamic)
            {
                meshImpl.SetIndexBuffer (indexes);
            }
        }
        /// <summary>
        /// Draws the mesh again as a wireframe with its world matrix scaled by width, then restores
        /// every render state it changed.
        /// </summary>
        public virtual void RenderSelected (float width, Color col)
        {
            BrumeMatrix SAVED_WORLD = brume.GraphicApi.GetWorld ();
            // BrumeMatrix is assigned and then modified while SAVED_WORLD stays intact for the
            // restore, which relies on it being copied by value.
            BrumeMatrix matScale = SAVED_WORLD;
            // Only the diagonal terms are multiplied, so a width of 1.1 on an unrotated world
            // enlarges the outline by 10%; with rotation in the world matrix the result is no
            // longer a uniform scale.
            matScale.M11 *= width;
            matScale.M22 *= width;
            matScale.M33 *= width;
            bool SAVED_LIGHTED = brume.EngineRenderStates.Lighted;
            BrumeRenderParams SAVED_FILL_MODE = brume.EngineRenderStates.FillMode;
            BrumeRenderParams SAVED_ALPHABLENDING = brume.EngineRenderStates.AlphaBlending;
            // настройки
            brume.GraphicApi.SetLighted (true);
            brume.GraphicApi.SetFillMode (BrumeRenderParams.FILL_WIREFRAME);
            brume.GraphicApi.SetWorld (matScale);
            brume.GraphicApi.SetAlphaBlending (BrumeRenderParams.ALPHABLENDING_INVERTSOURCE);
            // материал
            BrumeMaterial mat = null;
            // The selection material is cached by name, so the colour passed the first time
            // sticks, and later calls with another col reuse the first colour.
            if (brume.Materials.ContainsKey ("BrumeSimpleMeshSelection"))
            {
                mat = brume.Materials ["BrumeSimpleMeshSelection"];
            }
            else
            {
                mat = new BrumeMaterial (brume, "BrumeSimpleMeshSelection");
                mat.SetGlobalReflection (col.R, col.G, col.B);
                mat.SetGlobalTransparency (col.A);
            }
            brume.GraphicApi.SetMaterial (mat);
            // rendu
            int nbrVertices = brume.Statistics.nbrVertices, nbrFaces = brume.Statistics.nbrFaces;
            Render ();
            // stats
            brume.Statistics.nbrVertices = nbrVertices;
            // Whatever Render added for this pass is taken back, so the outline does not count as
            // extra geometry.
            brume.Statistics.nbrFaces = nbrFaces;
            // remise en état
            brume.GraphicApi.SetLighted (SAVED_LIGHTED);
            brume.GraphicApi.SetFillMode (SAVED_FILL_MODE);
            brume.GraphicApi.SetWorld (SAVED_WORLD);
            brume.GraphicApi.SetAlphaBlending (SAVED_ALPHABLENDING);
        }

        /// <summary>
        /// The arrays must already hold NbrVertices vertices and NbrIndices indices, since the
        /// implementation sizes its buffers from this mesh's counts.
        /// </summary>
        public void Init (Array vertices, short[] indexes)
        {
            meshImpl.Init (this, vertices, indexes);
            base.Init ();
        }


    }
}
