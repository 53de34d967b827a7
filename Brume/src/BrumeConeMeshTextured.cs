using System;

namespace Brume
{
    /// <summary>
    /// Textured cone or truncated cone along the Z axis, built as a triangle list with the same
    /// rim layout as BrumeConeMeshColored; the caps have their own vertices so they keep flat
    /// normals and a disc mapping.
    /// </summary>
    public class BrumeConeMeshTextured : BrumeSimpleMesh
    {
        private BrumeVertex_PosNormTex1[]       vertices;
        private short[]                         indexes;

        private float                           radiusUp;
        private float                           radiusDown;

        private float                           height;
        private int                             nbrSubdiv;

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


        public BrumeConeMeshTextured(Brume brume, string name, float radiusUp, float radiusDown, float height, int nbrSubdiv) : base(brume, name)
        {
            this.radiusUp     = radiusUp;
            this.radiusDown   = radiusDown;
            this.height       = height;
            this.nbrSubdiv    = nbrSubdiv;

            // One bottom and one top side vertex per subdivision, then for each cap a centre and
            // one rim vertex per subdivision; nbrSubdiv 8 gives 34 vertices.
            this.NbrVertices = nbrSubdiv * 4 + 2;
            // Side quads and both cap fans, twelve indices per step between rim points.
            this.NbrIndices  = (nbrSubdiv - 1) * 12;

            this.VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration();
            this.VertexDeclaration.AddElement(0, BrumeVertexElementType.Position);
            this.VertexDeclaration.AddElement(0, BrumeVertexElementType.Normal);
            this.VertexDeclaration.AddElement(0, BrumeVertexElementType.TexCoords, 0);

            this.PrimitiveType = BrumePrimitiveType.TriangleList;
            this.PrimitiveCount = NbrIndices / 3;

            this.brume.Meshes.Add(name, this);
            vertices = new BrumeVertex_PosNormTex1[this.NbrVertices];

            int bottomHub = 2 * nbrSubdiv;
            int topHub = 3 * nbrSubdiv + 1;

            vertices[bottomHub].Position = new BrumeVector(0, 0, -height / 2);
            vertices[bottomHub].Normal   = new BrumeVector(0, 0, -1);
            vertices[bottomHub].Tu       = 0.5f;
            vertices[bottomHub].Tv       = 0.5f;

            vertices[topHub].Position = new BrumeVector(0, 0, +height / 2);
            vertices[topHub].Normal   = new BrumeVector(0, 0, 1);
            vertices[topHub].Tu       = 0.5f;
            vertices[topHub].Tv       = 0.5f;

            for (int i = 0; i < nbrSubdiv; i++)
            {
                // As in BrumeConeMeshColored the last rim point lands on 2*PI and repeats the
                // first, so the seam gets its own texture coordinate. nbrSubdiv must be at least 2.
                float angle = (float)(2 * Math.PI * i) / (nbrSubdiv - 1);
                float sin = (float)Math.Sin(angle);
                float cos = (float)Math.Cos(angle);

                // The side leans by the radius difference over the height.
                BrumeVector normal = BrumeVector.Normalize(new BrumeVector(sin * height, cos * height, radiusDown - radiusUp));

                vertices[2 * i].Position = new BrumeVector(sin * radiusDown, cos * radiusDown, -height / 2);
                vertices[2 * i].Normal   = normal;
                vertices[2 * i].Tu       = (float)i / (nbrSubdiv - 1);
                vertices[2 * i].Tv       = 1;

                vertices[2 * i + 1].Position = new BrumeVector(sin * radiusUp, cos * radiusUp, +height / 2);
                vertices[2 * i + 1].Normal   = normal;
                vertices[2 * i + 1].Tu       = vertices[2 * i].Tu;
                vertices[2 * i + 1].Tv       = 0;

                vertices[bottomHub + 1 + i].Position = vertices[2 * i].Position;
                vertices[bottomHub + 1 + i].Normal   = vertices[bottomHub].Normal;
                vertices[bottomHub + 1 + i].Tu       = 0.5f + sin / 2;
                vertices[bottomHub + 1 + i].Tv       = 0.5f - cos / 2;

                vertices[topHub + 1 + i].Position = vertices[2 * i + 1].Position;
                vertices[topHub + 1 + i].Normal   = vertices[topHub].Normal;
                vertices[topHub + 1 + i].Tu       = 0.5f + sin / 2;
                vertices[topHub + 1 + i].Tv       = 0.5f - cos / 2;
            }

            indexes = new short[NbrIndices];
            int c = 0;
            for (int i = 0; i < (nbrSubdiv - 1); i++)
            {
                indexes[c++] = (short)(2 * i);
                indexes[c++] = (short)(2 * i + 1);
                indexes[c++] = (short)(2 * (i + 1));

                indexes[c++] = (short)(2 * (i + 1));
                indexes[c++] = (short)(2 * i + 1);
                indexes[c++] = (short)(2 * (i + 1) + 1);

                // Cap fans wound in opposite ways, so the bottom faces -Z and the top +Z.
                indexes[c++] = (short)bottomHub;
                indexes[c++] = (short)(bottomHub + 1 + i);
                indexes[c++] = (short)(bottomHub + 2 + i);

                indexes[c++] = (short)topHub;
                indexes[c++] = (short)(topHub + 2 + i);
                indexes[c++] = (short)(topHub + 1 + i);
            }
        }

        public override void Init()
        {
            Init(vertices, indexes);
        }
    }
}
