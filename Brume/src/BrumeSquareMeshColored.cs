/*
 * Builds a flat, single-colour square grid as a triangle list in the z = 0 plane, facing -z and
 * spanning -initialSize to initialSize on both axes. The constructor sets the counts and vertex
 * layout and registers the mesh under its name. It then lays out the vertices row by row from the
 * top and emits two triangles per grid cell. Init passes the arrays to the base Init.
 */
using System.Drawing;

namespace Brume
{
    public class BrumeSquareMeshColored : BrumeSimpleMesh
    {


        #region Properties

        /// <summary>
        /// Subdivison in x axis.
        /// </summary>
        private int xSubdiv;
        /// <summary>
        /// Subdivison in y axis.
        /// </summary>
        private int ySubdiv;
        /// <summary>
        /// Diffuse color for all vertices that make up this mesh.
        /// </summary>
        private int color;

        /// <summary>
        /// Vertices for stocking a mesh.
        /// </summary>
        public BrumeVertex_PosNormalDiff [] vertices;

        public short [] indexes;


        /// <summary>
        /// Return color of this mesh.
        /// </summary>
        public int Color
        {
            get
            {
                return color;
            }
            // Only stores the packed value; the Diffuse already written into the vertices keeps
            // the colour given to the constructor.
            set
            {
                color = value;
            }
        }

        /// <summary>
        /// Return subdivison in x axis.
        /// </summary>
        public int XSubdiv
        {
            get
            {
                return xSubdiv;
            }
            set
            {
                xSubdiv = value;
            }
        }

        /// <summary>
        /// Return subdivison in y axis.
        /// </summary>
        public int YSubdiv
        {
            get
            {
                return ySubdiv;
            }
            set
            {
                ySubdiv = value;
            }
        }
        

        #endregion

        #region Constructors

        public BrumeSquareMeshColored (Brume brume, string name, int xSubdiv, int ySubdiv, Color color) : base (brume, name)
        {
            this.xSubdiv = xSubdiv;
            this.ySubdiv = ySubdiv;
            if (this.xSubdiv < 0) this.xSubdiv = 0;
            if (this.ySubdiv < 0) this.ySubdiv = 0;
            // Stored as a packed ARGB integer, the form written into each vertex's Diffuse.
            this.color = color.ToArgb ();
            //
            NbrVertices = (2 + xSubdiv) * (2 + ySubdiv);
            VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration ();
            VertexDeclaration.AddElement (0, BrumeVertexElementType.Position);
            VertexDeclaration.AddElement (0, BrumeVertexElementType.Normal);
            VertexDeclaration.AddElement (0, BrumeVertexElementType.Diffuse);
            PrimitiveType = BrumePrimitiveType.TriangleList;
            // Each of the (xSubdiv + 1) × (ySubdiv + 1) cells needs two triangles of three
            // indices. With xSubdiv = ySubdiv = 0 this gives 4 vertices, 6 indices and 2
            // triangles.
            NbrIndices = (xSubdiv + 1) * (ySubdiv + 1) * 2 * 3;
            PrimitiveCount = NbrIndices / 3;
            //
            brume.Meshes.Add (name, this);
            //
            if (vertices == null)
            {
                vertices = new BrumeVertex_PosNormalDiff [NbrVertices];
                indexes = new short [NbrIndices];
                int z = 0;
                for (int y = 0; y < 2 + (ySubdiv); y++)
                {
                    for (int x = 0; x < 2 + (xSubdiv); x++)
                    {
                        // The grid step is 2·initialSize / (subdiv + 1), and y runs downward from
                        // +initialSize. With the default 0.5 and xSubdiv = 1, the columns sit at x
                        // = -0.5, 0 and 0.5.
                        vertices [z].Position = new BrumeVector (-initialSize + (initialSize * 2.0f / (xSubdiv + 1)) * x, initialSize - (initialSize * 2.0f / (ySubdiv + 1)) * y, 0.0f);
                        vertices [z].Normal = new BrumeVector (0.0f, 0.0f, -1.0f);
                        vertices [z].Diffuse = this.color;
                        z++;
                    }
                }
                z = 0;
                for (int y = 0; y < (2 + (ySubdiv)) - 1; y++)
                {
                    for (int x = 0; x < (2 + (xSubdiv)) - 1; x++)
                    {
                        // Vertex (x, y) is stored at y·(2 + xSubdiv) + x. Each cell emits
                        // (top-left, top-right, bottom-left) and (top-right, bottom-right,
                        // bottom-left), so with no subdivision the indices are 0,1,2 and 1,3,2.
                        // The short casts need every index to fit in a short, i.e. at most 32768
                        // vertices.
                        indexes [z + 0] = (short)(y * (2 + xSubdiv) + x);
                        indexes [z + 1] = (short)(y * (2 + xSubdiv) + x + 1);
                        indexes [z + 2] = (short)((y + 1) * (2 + xSubdiv) + x);
                        indexes [z + 3] = (short)(y * (2 + xSubdiv) + x + 1);
                        indexes [z + 4] = (short)((y + 1) * (2 + xSubdiv) + x + 1);
                        indexes [z + 5] = (short)((y + 1) * (2 + xSubdiv) + x);
                        z += 6;
                    }
                }
            }
        }

        #endregion

        #region Static methodes

        public override void Init ()
        {
            Init (vertices, indexes);
        }

        #endregion



    }
}
