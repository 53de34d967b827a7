/*
 * Builds a flat textured disc in the z = 0 plane, facing -z, as a triangle list: one centre vertex
 * plus nbrSubdiv rim vertices, with nbrSubdiv triangles fanning out from the centre. The
 * constructor sets the counts and vertex layout on the base mesh, registers the mesh under its
 * name, and fills the vertex and index arrays. Init later passes those arrays to the base Init,
 * which hands them to the mesh implementation.
 */
using System;

namespace Brume
{
    public class BrumeDiscMeshTextured : BrumeSimpleMesh
    {

        #region Properties

        /// <summary>
        /// Vertices for stocking a mesh.
        /// </summary>
        private BrumeVertex_PosNormTex1 [] vertices;

        public short [] indexes;


        private float radius;
        private int nbrSubdiv;

        /// <summary>
        /// Return radius.
        /// </summary>
        public float Radius
        {
            get
            {
                return radius;
            }
            // Only stores the value; the vertex positions built in the constructor keep the radius
            // they were made with.
            set
            {
                radius = value;
            }
        }

        /// <summary>
        /// Return subdivison.
        /// </summary>
        public int NbrSubdiv
        {
            get
            {
                return nbrSubdiv;
            }
            set
            {
                nbrSubdiv = value;
            }
        }

        #endregion

        #region Constructors

        public BrumeDiscMeshTextured (Brume brume, string name, float radius, int nbrSubdiv)
            : base (brume, name)
        {
            this.radius = radius;
            this.nbrSubdiv = nbrSubdiv;
            // One centre vertex plus one per rim point. No duplicate closes the rim; the last
            // triangle reuses vertex 1 instead.
            NbrVertices = nbrSubdiv + 1;
            NbrIndices = nbrSubdiv * 3;
            VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration ();
            VertexDeclaration.AddElement (0, BrumeVertexElementType.Position);
            VertexDeclaration.AddElement (0, BrumeVertexElementType.Normal);
            VertexDeclaration.AddElement (0, BrumeVertexElementType.TexCoords, 0);
            PrimitiveType = BrumePrimitiveType.TriangleList;
            PrimitiveCount = nbrSubdiv;
            //
            this.brume.Meshes.Add (name, this);
            //
            vertices = new BrumeVertex_PosNormTex1 [NbrVertices];
            indexes = new short [NbrIndices];
            // Angle between neighbouring rim vertices. With nbrSubdiv = 4 it is π/2, which puts
            // the rim at (r,0), (0,r), (-r,0), (0,-r).
            float angle = 2.0f * (float)System.Math.PI / nbrSubdiv;
            int vCount = 0;
            int iCount = 0;
            int i;
            for (i = 0; i <= nbrSubdiv; i++)
            {
                if (i == 0)
                {
                    vertices [vCount].Position = new BrumeVector (0.0f, 0.0f, 0.0f);
                    vertices [vCount].Normal = new BrumeVector (0.0f, 0.0f, -1.0f);
                    vertices [vCount].Tu = 0.5f;
                    vertices [vCount].Tv = 0.5f;
                }
                else
                {
                    float x = (float)System.Math.Cos ((i - 1) * angle);
                    float y = (float)System.Math.Sin ((i - 1) * angle);
                    vertices [vCount].Position = new BrumeVector (x * radius, y * radius, 0.0f);
                    vertices [vCount].Normal = new BrumeVector (0.0f, 0.0f, -1.0f);
                    // Maps the unit circle onto the [0,1] texture square around its centre, with
                    // Tv falling as y rises; the rim vertex at angle 0 gets (1, 0.5).
                    vertices [vCount].Tu = 0.5f + x / 2;
                    vertices [vCount].Tv = 0.5f - y / 2;
                }
                vCount++;
                // From the second rim vertex on, each one closes a triangle (centre, i, i - 1)
                // with the vertex before it; for nbrSubdiv = 4 this gives (0,2,1), (0,3,2),
                // (0,4,3).
                if (i > 1)
                {
                    indexes [iCount] = 0;
                    indexes [iCount + 1] = (short)(i);
                    indexes [iCount + 2] = (short)(i - 1);
                    iCount += 3;
                }
            }
            // After the loop i is nbrSubdiv + 1, so this triangle joins the last rim vertex back
            // to the first, e.g. (0,1,4). nbrSubdiv must be at least 1, since with 0 the index
            // array has no room for it.
            indexes [iCount] = 0;
            indexes [iCount + 1] = 1;
            indexes [iCount + 2] = (short)(i - 1);
            iCount += 3;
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
