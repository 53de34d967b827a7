/*
 * Builds a textured cube from 24 vertices, four per face, so that each face carries its own normal
 * and texture corners, and draws it as 12 triangles from 36 indices. The vertex and index arrays
 * are static: the first constructor fills the vertices and every later cube shares them. Each
 * instance still registers itself under its own name and builds its own vertex declaration. Init
 * passes the shared arrays to the base mesh.
 */
namespace Brume
{
    public class BrumeCubeMeshTextured : BrumeSimpleMesh
    {
        /// <summary>
        /// Shared by all instances and filled once, using initialSize as seen by the first cube
        /// built; later cubes reuse those positions.
        /// </summary>
        public static BrumeVertex_PosNormTex1[] vertices = null;
        /// <summary>
        /// For each face base b = 0, 4, ..., 20, the triangles are b, b+1, b+2 and b+1, b+3, b+2,
        /// which split the quad along the b+1 to b+2 diagonal; face 0 gives 0,1,2 and 1,3,2.
        /// </summary>
        public static short[] indexes = new short[] { 0,1,2,1,3,2,4,5,6,5,7,6,8,9,10,9,11,10,12,13,14,13,15,14,16,17,18,17,19,18,20,21,22,21,23,22 };

        public BrumeCubeMeshTextured(Brume brume, string name) : base(brume,name)
        {
            // Four vertices for each of the six faces, and two triangles of three indices per
            // face: 24 vertices and 36 indices.
            NbrVertices    = 24;
            NbrIndices     = 36;

            VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration();

            VertexDeclaration.AddElement(0, BrumeVertexElementType.Position);
            VertexDeclaration.AddElement(0, BrumeVertexElementType.Normal);
            VertexDeclaration.AddElement(0, BrumeVertexElementType.TexCoords,0);

            PrimitiveType  = BrumePrimitiveType.TriangleList;
            PrimitiveCount = NbrIndices / 3;
            this.brume.Meshes.Add(name, this);

            if (vertices == null)
            {
                // The eight corners, named Left/Right on x, Up/Down on y and Back/Front on z, each
                // coordinate at ±initialSize.
                BrumeVector ptLeftUpBack = new BrumeVector(-initialSize, initialSize, -initialSize);
                BrumeVector ptRightUpBack = new BrumeVector(initialSize, initialSize, -initialSize);
                BrumeVector ptLeftDownBack = new BrumeVector(-initialSize, -initialSize, -initialSize); 
                BrumeVector ptRightDownBack = new BrumeVector(initialSize, -initialSize, -initialSize);
                BrumeVector ptLeftUpFront = new BrumeVector(-initialSize, initialSize, +initialSize);
                BrumeVector ptRightUpFront = new BrumeVector(initialSize, initialSize, +initialSize);
                BrumeVector ptLeftDownFront = new BrumeVector(-initialSize, -initialSize, +initialSize);
                BrumeVector ptRightDownFront = new BrumeVector(initialSize, -initialSize, +initialSize);

                vertices = new BrumeVertex_PosNormTex1[NbrVertices];
            
                //First face number 0
                vertices[0].Position    = ptLeftUpBack;
                // Back face at z = -initialSize with normal -z; its corners run left-up, right-up,
                // left-down, right-down, with texture corners (0,0), (1,0), (0,1), (1,1).
                vertices[0].Normal      = new BrumeVector(0, 0, -1);
                vertices[0].Tu          = 0;
                vertices[0].Tv          = 0;

                vertices[1].Position    = ptRightUpBack;
                vertices[1].Normal      = new BrumeVector(0, 0, -1);
                vertices[1].Tu          = 1;
                vertices[1].Tv          = 0;

                vertices[2].Position    = ptLeftDownBack; 
                vertices[2].Normal      = new BrumeVector(0, 0, -1);
                vertices[2].Tu          = 0;
                vertices[2].Tv          = 1;

                vertices[3].Position    = ptRightDownBack;
                vertices[3].Normal      = new BrumeVector(0, 0, -1);
                vertices[3].Tu          = 1;
                vertices[3].Tv          = 1;           

                //Second face number 1
                vertices[4].Position    = ptLeftUpFront;
                // Front face with normal +z. Its corners are ordered left-up, left-down, right-up,
                // right-down, mirroring the back face, so both faces wind the same way when seen
                // from outside along their normals. Here tu runs from 1 at the left to 0 at the
                // right.
                vertices[4].Normal      = new BrumeVector(0, 0, 1);
                vertices[4].Tu          = 1;
                vertices[4].Tv          = 0;

                vertices[5].Position    = ptLeftDownFront;
                vertices[5].Normal      = new BrumeVector(0, 0, 1);
                vertices[5].Tu          = 1;
                vertices[5].Tv          = 1;

                vertices[6].Position    = ptRightUpFront;
                vertices[6].Normal      = new BrumeVector(0, 0, 1);
                vertices[6].Tu          = 0;
                vertices[6].Tv          = 0;

                vertices[7].Position    = ptRightDownFront;
                vertices[7].Normal      = new BrumeVector(0, 0, 1);
                vertices[7].Tu          = 0;
                vertices[7].Tv          = 1;


                //Third face number 2
                vertices[8].Position    = ptLeftUpFront;
                // Top face at y = +initialSize with normal +y; front corners get tv 0 and back
                // corners tv 1.
                vertices[8].Normal      = new BrumeVector(0, 1, 0);
                vertices[8].Tu          = 0;
                vertices[8].Tv          = 0;
                
                vertices[9].Position    = ptRightUpFront;
                vertices[9].Normal      = new BrumeVector(0, 1, 0);
                vertices[9].Tu          = 1;
                vertices[9].Tv          = 0;

                vertices[10].Position    = ptLeftUpBack;
                vertices[10].Normal      = new BrumeVector(0, 1, 0);
                vertices[10].Tu          = 0;
                vertices[10].Tv          = 1; 

                vertices[11].Position    = ptRightUpBack;
                vertices[11].Normal      = new BrumeVector(0, 1, 0);
                vertices[11].Tu          = 1;
                vertices[11].Tv          = 1; 

                //Forth face number 3
                vertices[12].Position    = ptLeftDownFront;
                // Bottom face with normal -y; back corners get tv 0 and front corners tv 1, the
                // reverse of the top face.
                vertices[12].Normal      = new BrumeVector(0, -1, 0);
                vertices[12].Tu          = 0;
                vertices[12].Tv          = 1;

                vertices[13].Position    = ptLeftDownBack;
                vertices[13].Normal      = new BrumeVector(0, -1, 0);
                vertices[13].Tu          = 0;
                vertices[13].Tv          = 0;

                vertices[14].Position    = ptRightDownFront;
                vertices[14].Normal      = new BrumeVector(0, -1, 0);
                vertices[14].Tu          = 1;
                vertices[14].Tv          = 1;

                vertices[15].Position    = ptRightDownBack;
                vertices[15].Normal      = new BrumeVector(0, -1, 0);
                vertices[15].Tu          = 1;
                vertices[15].Tv          = 0;
  
                //Fifth face number 4
                vertices[16].Position   = ptRightUpBack;
                // Right face at x = +initialSize with normal +x; back corners get tu 0 and front
                // corners tu 1.
                vertices[16].Normal     = new BrumeVector(1, 0, 0);
                vertices[16].Tu         = 0;
                vertices[16].Tv         = 0;

                vertices[17].Position   = ptRightUpFront;
                vertices[17].Normal     = new BrumeVector(1, 0, 0);
                vertices[17].Tu         = 1;
                vertices[17].Tv         = 0;

                vertices[18].Position   = ptRightDownBack;
                vertices[18].Normal     = new BrumeVector(1, 0, 0);
                vertices[18].Tu         = 0;
                vertices[18].Tv         = 1;

                vertices[19].Position   = ptRightDownFront;
                vertices[19].Normal     = new BrumeVector(1, 0, 0);
                vertices[19].Tu         = 1;
                vertices[19].Tv         = 1; 
  
                //Sixth face number 5
                vertices[20].Position   = ptLeftUpBack;
                // Left face with normal -x; back corners get tu 1 and front corners tu 0, the
                // reverse of the right face.
                vertices[20].Normal     = new BrumeVector(-1, 0, 0);
                vertices[20].Tu         = 1;
                vertices[20].Tv         = 0;

                vertices[21].Position   = ptLeftDownBack;
                vertices[21].Normal     = new BrumeVector(-1, 0, 0);
                vertices[21].Tu         = 1;
                vertices[21].Tv         = 1;

                vertices[22].Position   = ptLeftUpFront;
                vertices[22].Normal     = new BrumeVector(-1, 0, 0);
                vertices[22].Tu         = 0;
                vertices[22].Tv         = 0;

                vertices[23].Position   = ptLeftDownFront;
                vertices[23].Normal     = new BrumeVector(-1, 0, 0);
                vertices[23].Tu         = 0;
                vertices[23].Tv         = 1;  
            }
        }
        
        public override void Init()
        {
            Init(vertices, indexes);
        }

    }
}
