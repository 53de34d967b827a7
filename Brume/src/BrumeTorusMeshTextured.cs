/*
 * Builds a textured torus around the y axis as a triangle list. The constructor first places one
 * ring of torusPrecision + 1 vertices: a circle of radius torusRadius in the xy plane, centred at
 * x = holeRadius + torusRadius. It then copies that ring, rotated about y, for each further step
 * and stitches neighbouring rings with two triangles per quad. Init passes the arrays to the base
 * Init.
 */
using System;

namespace Brume
{


    public class BrumeTorusMeshTextured : BrumeSimpleMesh
    {
        public BrumeVertex_PosNormTex1 [] vertices;

        public short [] indexes;



        #region Properties

        private float holeRadius;
        private float torusRadius;
        private int torusPrecision;




        /// <summary>
        /// Return hole radius.
        /// </summary>
        public float HoleRadius
        {
            get
            {
                return holeRadius;
            }
            // Only stores the value; vertices already built keep the radii and precision they were
            // made with.
            set
            {
                holeRadius = value;
            }
        }

        /// <summary>
        /// Return torus radius.
        /// </summary>
        public float TorusRadius
        {
            get
            {
                return torusRadius;
            }
            set
            {
                torusRadius = value;
            }
        }

        /// <summary>
        /// Return torus subdivison.
        /// </summary>
        public int TorusPrecision
        {
            get
            {
                return torusPrecision;
            }
            set
            {
                torusPrecision = value;
            }
        }

        #endregion

        #region Constructors

        public BrumeTorusMeshTextured (Brume brume, string name, float holeRadius, float torusRadius, int torusPrecision)
            : base (brume, name)
        {
            this.holeRadius = holeRadius;
            this.torusRadius = torusRadius;
            this.torusPrecision = torusPrecision;
            // Both the ring and the sweep get one duplicated vertex at 360°, so the seams carry
            // texture coordinates 1 and 2 instead of wrapping back to 0. torusPrecision = 4 gives
            // 25 vertices and 32 triangles.
            NbrVertices = (torusPrecision + 1) * (torusPrecision + 1);
            NbrIndices = (2 * (torusPrecision) * (torusPrecision)) * 3;
            VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration ();
            VertexDeclaration.AddElement (0, BrumeVertexElementType.Position);
            VertexDeclaration.AddElement (0, BrumeVertexElementType.Normal);
            VertexDeclaration.AddElement (0, BrumeVertexElementType.TexCoords, 0);
            PrimitiveType = BrumePrimitiveType.TriangleList;
            PrimitiveCount = NbrIndices / 3;
            //
            this.brume.Meshes.Add (name, this);
            //
            vertices = new BrumeVertex_PosNormTex1 [NbrVertices];
            indexes = new short [NbrIndices];
            float shift;
            // Shifting the tube centre by holeRadius + torusRadius puts the inner edge at
            // holeRadius from the y axis and the outer edge at holeRadius + 2·torusRadius.
            shift = this.holeRadius + this.torusRadius;
            BrumeMatrix mat = BrumeMatrix.Identity;
            BrumeVector vec;
            for (int x = 0; x < torusPrecision + 1; x++)
            {
                mat = BrumeMatrix.RotationZ (BrumeAngle.ToRadian (x * 360.0f / torusPrecision));
                vec = BrumeVector.Transform (new BrumeVector (torusRadius, 0f, 0f), mat);
                vertices [x].Position = vec + new BrumeVector (shift, 0f, 0f);
                vertices [x].Tu = 0;
                vertices [x].Tv = x / (float)torusPrecision;
                // vec is the offset from the tube centre, so its direction is the surface normal.
                vertices [x].Normal = BrumeVector.Normalize (vec);
            }
            for (int y = 1; y < torusPrecision + 1; y++)
            {
                for (int x = 0; x < torusPrecision + 1; x++)
                {
                    // Rotating ring 0 about y sweeps it around the axis. This loop reads
                    // vertices[0..torusPrecision], so the first ring must be complete before it
                    // runs. Tu runs from 0 to 2 along the sweep.
                    mat = BrumeMatrix.RotationY (BrumeAngle.ToRadian (y * 360.0f / torusPrecision));
                    vec = BrumeVector.Transform (vertices [x].Position, mat);
                    vertices [y * (torusPrecision + 1) + x].Position = vec;
                    vertices [y * (torusPrecision + 1) + x].Tu = 2.0f * y / torusPrecision;
                    vertices [y * (torusPrecision + 1) + x].Tv = vertices [x].Tv;
                    vec = BrumeVector.Transform (vertices [x].Normal, mat);
                    vertices [y * (torusPrecision + 1) + x].Normal = vec;
                }
            }
            for (int y = 0; y < torusPrecision; y++)
            {
                for (int x = 0; x < torusPrecision; x++)
                {
                    // Cell (x, y) uses a = y·(torusPrecision + 1) + x and b = a + torusPrecision +
                    // 1, writing (a, b, a + 1) and (a + 1, b, b + 1); for torusPrecision = 4, cell
                    // (0, 0) gives (0, 5, 1) and (1, 5, 6). The short casts hold only while
                    // torusPrecision is at most 180.
                    indexes [(y * torusPrecision + x) * 2 * 3 + 0] = (short)(y * (torusPrecision + 1) + x);
                    indexes [(y * torusPrecision + x) * 2 * 3 + 1] = (short)((y + 1) * (torusPrecision + 1) + x);
                    indexes [(y * torusPrecision + x) * 2 * 3 + 2] = (short)(y * (torusPrecision + 1) + x + 1);
                    indexes [(((y * torusPrecision + x) * 2) + 1) * 3 + 0] = (short)(y * (torusPrecision + 1) + x + 1);
                    indexes [(((y * torusPrecision + x) * 2) + 1) * 3 + 1] = (short)((y + 1) * (torusPrecision + 1) + x);
                    indexes [(((y * torusPrecision + x) * 2) + 1) * 3 + 2] = (short)((y + 1) * (torusPrecision + 1) + x + 1);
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
