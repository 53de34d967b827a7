/*
 * Builds a single colored triangle from three caller-given points, all with one ARGB color and the
 * fixed normal (0,0,-1) whatever plane the points lie in. It is drawn without an index array.
 */
using System.Drawing;

namespace Brume
{
    public class BrumeTriangleMeshColored : BrumeSimpleMesh
    {
        public                                      BrumeVertex_PosNormalDiff[]    vertices;

        public BrumeTriangleMeshColored(Brume brume, string name, BrumeVector pt1, BrumeVector pt2, BrumeVector pt3, Color color) : base(brume, name)
        {
            this.NbrVertices     = 3;

            this.VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration();
            this.VertexDeclaration.AddElement(0, BrumeVertexElementType.Position);
            this.VertexDeclaration.AddElement(0, BrumeVertexElementType.Normal);
            this.VertexDeclaration.AddElement(0, BrumeVertexElementType.Diffuse);

            this.PrimitiveType  = BrumePrimitiveType.TriangleList;
            // One primitive, made from the three vertices in the order pt1, pt2, pt3.
            this.PrimitiveCount = 1;

            brume.Meshes.Add(name, this);

            this.vertices = new BrumeVertex_PosNormalDiff[this.NbrVertices];

        //First face number 0
            this.vertices[0].Position          = pt1;
            this.vertices[0].Normal          = new BrumeVector(0,0, -1);
            this.vertices[0].Diffuse     = color.ToArgb();

            this.vertices[1].Position          = pt2;
            this.vertices[1].Normal          = new BrumeVector(0,0, -1);
            this.vertices[1].Diffuse     = color.ToArgb();

            this.vertices[2].Position          = pt3;
            this.vertices[2].Normal          = new BrumeVector(0,0, -1);
            this.vertices[2].Diffuse     = color.ToArgb();

        }
        
        public override void Init()
        {
            // Passes no index array; the vertices alone define the triangle.
            Init(this.vertices, null);
        }
    }
}
