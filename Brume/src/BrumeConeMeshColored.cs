/*
 * Builds a colored cone or cylinder along the z axis, from -height/2 to +height/2, as an indexed
 * triangle list. The constructor registers the mesh under its name. It then fills the vertices as
 * two cap centers followed by one bottom/top pair per ring step, and indexes the side quads and
 * both cap fans. Init hands both arrays to the base mesh.
 */
using System;
using System.Drawing;

namespace Brume
{
    public class BrumeConeMeshColored : BrumeSimpleMesh
    {
        private BrumeVertex_PosNormalDiff[]     vertices;
        private short[]                         indexes;

        private float                           radiusUp;
        private float                           radiusDown;

        private float                           height;
        private int                             nbrSubdiv;

        private int                             color;

        /// <summary>
        /// These setters only store the value; the vertex and index arrays are built once, in the
        /// constructor.
        /// </summary>
        public float RadiusUp
        {
            get { return this.radiusUp; }
            set { radiusUp = value; }
        }

        public float RadiusDown
        {
            get { return this.radiusDown; }
            set { this.radiusDown = value; }
        }

        public float Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        public int NbrSubdiv
        {
            get { return this.nbrSubdiv; }
            set { this.nbrSubdiv = value; }
        }

        public int Color
        {
            get { return this.color; }
            set { this.color = value; }
        }


        public BrumeConeMeshColored(Brume brume, string name, float radiusUp, float radiusDown, float height, int nbrSubdiv, Color color) : base(brume, name)
        {
            this.radiusUp     = radiusUp;
            this.radiusDown   = radiusDown;
            this.height       = height;
            this.nbrSubdiv    = nbrSubdiv;

            this.color = color.ToArgb();

            // Two cap centers plus a bottom and a top vertex per subdivision, so nbrSubdiv 8 gives
            // 18 vertices. Indices are 16-bit, so the count must stay within short range.
            this.NbrVertices = nbrSubdiv * 2 + 2;
            // Each subdivision takes six indices for its side quad and three for each cap
            // triangle, twelve in all: 96 for nbrSubdiv 8.
            this.NbrIndices  = nbrSubdiv * 3 * 2 + nbrSubdiv * 3 * 2;

            this.VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration();
            this.VertexDeclaration.AddElement(0, BrumeVertexElementType.Position);
            this.VertexDeclaration.AddElement(0, BrumeVertexElementType.Normal);
            this.VertexDeclaration.AddElement(0, BrumeVertexElementType.Diffuse);

            this.PrimitiveType = BrumePrimitiveType.TriangleList;
            this.PrimitiveCount = NbrIndices / 3;

            this.brume.Meshes.Add(name, this);
            vertices = new BrumeVertex_PosNormalDiff[this.NbrVertices];

            float angle = 0;

            vertices[0].Position = new BrumeVector(0, 0, -height/2);
            vertices[0].Diffuse  = this.color;

            vertices[1].Position = new BrumeVector(0, 0, +height/2);
            vertices[1].Diffuse  = this.color;

            for (int i = 0; i < nbrSubdiv; i++)
            {
                // Dividing by nbrSubdiv - 1 puts the last step at 2π, on the same position as the
                // first, which closes the ring; with nbrSubdiv 5 the angles are 0, π/2, π, 3π/2
                // and 2π.
                angle = (float)(2 * Math.PI * i) / (nbrSubdiv - 1);

                // radiusDown is used at -height/2 and radiusUp at +height/2.
                vertices[2 + 2*i].Position = new BrumeVector((float)Math.Sin(angle) * radiusDown,
                                                             (float)Math.Cos(angle) * radiusDown,
                                                             -height / 2);
                vertices[2 + 2*i].Diffuse  = this.color;
                

                vertices[2 + 2 * i + 1].Position = new BrumeVector((float)Math.Sin(angle) * radiusUp,
                                                               (float)Math.Cos(angle) * radiusUp,
                                                               +height / 2);
                vertices[2 + 2 * i + 1].Diffuse = this.color;
                
            }

            indexes = new short[NbrIndices];
            int c = 0;
            // Each side quad joins ring steps i and i+1, whose bottom and top vertices are 2+2i
            // and 3+2i; i=0 gives triangles 2,3,4 and 4,3,5.
            for (int i = 0; i < (nbrSubdiv - 1); i++)
            {
                indexes[c++] = (short)(2 + 2 *i);
                indexes[c++] = (short)(2 + 2 * i + 1);
                indexes[c++] = (short)(2 + 2 * (i + 1));

                indexes[c++] = (short)(2 + 2 * (i + 1));
                indexes[c++] = (short)(2 + 2 * i + 1);
                indexes[c++] = (short)(2 + 2 * (i + 1) + 1);

            }
            // The bottom fan uses center 0 with the bottom ring vertices, and the top fan uses
            // center 1 with the top ones listed in reverse order, so the two caps wind opposite
            // ways.
            for (int i = 0; i < (nbrSubdiv - 1); i++)
            {
                indexes[c++] = 0;
                indexes[c++] = (short)(2 + 2 * i);
                indexes[c++] = (short)(2 + 2 * (i + 1));

                indexes[c++] = 1;
                indexes[c++] = (short)(2 + 2 * (i + 1) + 1);
                indexes[c++] = (short)(2 + 2 * i + 1);

            }
        }

        public override void Init()
        {
            
            Init(vertices, indexes);
        }


    }
}
