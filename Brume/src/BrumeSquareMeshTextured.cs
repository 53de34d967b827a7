/*
 * Builds a textured flat grid in the z = 0 plane, spanning -initialSize to +initialSize on x and
 * y, with (2 + xSubdiv) by (2 + ySubdiv) vertices and two triangles per grid cell. Vertices are
 * stored row by row from the top edge down, and texture coordinates run from 0 to 1 across the
 * grid. Init passes both arrays to the base mesh.
 */
namespace Brume
{
    public class BrumeSquareMeshTextured : BrumeSimpleMesh
    {
        private int xSubdiv;
        private int ySubdiv;
         
        public BrumeVertex_PosNormTex1[]              vertices;
        public short[]                                indexes;


        public int XSubdiv
        {
            get { return this.xSubdiv; }
            set { this.xSubdiv = value; }
        }

        public int YSubdiv
        {
            get { return this.ySubdiv; }
            set { this.ySubdiv = value; }
        }

        public BrumeSquareMeshTextured(Brume brume, string name, int xSubdiv, int ySubdiv) : base(brume,name)
        {
            this.xSubdiv = xSubdiv;
            this.ySubdiv = ySubdiv;

            if (this.xSubdiv < 0)
                this.xSubdiv = 0;

            if (this.ySubdiv < 0)
                this.ySubdiv = 0; 

            // Subdivisions count interior lines, so xSubdiv 1 and ySubdiv 1 give a 3 by 3 grid of
            // 9 vertices.
            this.NbrVertices =  (2 + xSubdiv) * (2 + ySubdiv);

            this.VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration();
            this.VertexDeclaration.AddElement(0, BrumeVertexElementType.Position);
            this.VertexDeclaration.AddElement(0, BrumeVertexElementType.Normal);
            this.VertexDeclaration.AddElement(0, BrumeVertexElementType.TexCoords, 0);

            this.PrimitiveType  = BrumePrimitiveType.TriangleList;

            // There is one quad of six indices per cell, over (xSubdiv+1)(ySubdiv+1) cells: 2 by 2
            // cells and 24 indices in the same example.
            this.NbrIndices     = (xSubdiv + 1) * (ySubdiv + 1) * 3 * 2;
            this.PrimitiveCount = NbrIndices / 3;
            brume.Meshes.Add(name, this);

            if (vertices == null)
            {
                vertices = new BrumeVertex_PosNormTex1[this.NbrVertices];
                indexes  = new short[this.NbrIndices];

                int j = 0;
                for (int k = 0; k < 2 + ySubdiv; k++)
                {
                    for (int i = 0; i < 2 + xSubdiv; i++)
                    {
                        vertices[j].Position = new BrumeVector(-initialSize + (initialSize * 2 / (xSubdiv+1)) * i, initialSize - (initialSize * 2 / (ySubdiv+1)) * k, 0);
                        vertices[j].Normal = new BrumeVector(0, 0, -1);
                        // The cast binds to the 1, so the division is done in floating point;
                        // integer 1/(xSubdiv+1) would be 0 for any positive xSubdiv. With xSubdiv
                        // 1, tu takes the values 0, 0.5 and 1.
                        vertices[j].Tu = (float) 1 / (xSubdiv+1) * i;
                        vertices[j].Tv = (float) 1 / (ySubdiv+1) * k;

                        j++;
                    }
                }

                j=0;
                for (int k = 0; k < 2 + ySubdiv -1; k++)
                {
                    for (int i = 0; i < 2 + xSubdiv -1; i++)
                    {
                        // The vertex in column i of row k is k*(2+xSubdiv)+i; with xSubdiv 1, the
                        // cell at i=0, k=0 gives triangles 0,1,3 and 1,4,3.
                        indexes[j+0] = (short)((k + 0) * (2 + xSubdiv) + (i + 0));
                        indexes[j+1] = (short)((k + 0) * (2 + xSubdiv) + (i + 1));
                        indexes[j+2] = (short)((k + 1) * (2 + xSubdiv) + (i + 0));

                        indexes[j+3] = (short)((k + 0) * (2 + xSubdiv) + (i + 1));
                        indexes[j+4] = (short)((k + 1) * (2 + xSubdiv) + (i + 1));
                        indexes[j+5] = (short)((k + 1) * (2 + xSubdiv) + (i + 0));
                        j += 6;
                    }
                }
            }
        }
        
        public override void Init()
        {
            Init(vertices, indexes);
        }
    }
}
