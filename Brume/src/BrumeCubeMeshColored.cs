using System.Drawing;

namespace Brume
{
    public class BrumeCubeMeshColored : BrumeSimpleMesh
    {
        /// <summary>
        /// Data describing vertices
        /// </summary>
        int[] colors;
        BrumeVertex_PosNormalDiff[] vertices;

        /// <summary>
        /// Colors given at construction, as ARGB values
        /// </summary>
        public int[] Colors
        {
            get { return colors; }
            set { colors = value; }
        }


        /// <summary>
        /// Create a 8 vertex, 6 faces cube, with the default color
        /// </summary>
        /// <param name="brume">Brume engine instance</param>
        /// <param name="name">Mesh name</param>
        public BrumeCubeMeshColored(Brume brume, string name)
            : this(brume, name, Color.White)
        { }


        /// <summary>
        /// Create a 8 vertex, 6 faces cube, with the given colors.
        /// Vertices span from -initialSize to initialSize on each axis
        /// Colors beginning at vertex [0]
        /// </summary>
        /// <param name="brume">Brume engine instance</param>
        /// <param name="name">Mesh name</param>
        /// <param name="colors">Colors at each vertex</param>
        public BrumeCubeMeshColored(Brume brume, string name, params Color[] colors)
            : base(brume, name)
        {
            // Colors are stored as ARGB ints; vertex colors below are read from the parameter
            // array, not this copy.
            this.colors = new int[colors.Length];

            // Cast colors to int
            for (int i = 0; i < colors.Length; i++)
                this.colors[i] = colors[i].ToArgb();

            // 8 vertices for cube
            NbrVertices = 8;
            // triangle strip covering the 12 triangles of the 6 faces
            NbrIndices = 14;

            // positions are simple vectors
            VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration();
            VertexDeclaration.AddElement(0, BrumeVertexElementType.Position);
            // Normal
            VertexDeclaration.AddElement(0, BrumeVertexElementType.Normal);
            VertexDeclaration.AddElement(0, BrumeVertexElementType.Diffuse);

            PrimitiveType = BrumePrimitiveType.TriangleStrip;
            // A strip of n indices draws n minus 2 triangles, here 14 - 2 = 12.
            PrimitiveCount = this.NbrIndices - 2;

            // Registers the mesh by name during construction, before its vertices are filled in.
            this.brume.Meshes.Add(name, this);

            BrumeVector A = new BrumeVector(-initialSize, initialSize, -initialSize);
            BrumeVector B = new BrumeVector(initialSize, initialSize, -initialSize);
            BrumeVector C = new BrumeVector(-initialSize, -initialSize, -initialSize);
            BrumeVector D = new BrumeVector(initialSize, -initialSize, -initialSize);
            BrumeVector E = new BrumeVector(-initialSize, initialSize, initialSize);
            BrumeVector F = new BrumeVector(initialSize, initialSize, initialSize);
            BrumeVector G = new BrumeVector(-initialSize, -initialSize, initialSize);
            BrumeVector H = new BrumeVector(initialSize, -initialSize, initialSize);

            vertices = new BrumeVertex_PosNormalDiff[NbrVertices];

            vertices[0].Position = A;
            vertices[1].Position = B;
            vertices[2].Position = C;
            vertices[3].Position = D;

            vertices[4].Position = E;
            vertices[5].Position = F;
            vertices[6].Position = G;
            vertices[7].Position = H;

            for (int i = 0; i < NbrVertices; i++)
            {
                // The normal is the corner position itself, pointing diagonally outward from the
                // center, so lighting blends across faces instead of staying flat.
                vertices[i].Normal = vertices[i].Position;

                // Fewer than 8 colors repeats the last one for the remaining corners, for example
                // 3 colors give vertices 3 to 7 the third color; none gives white.
                if (colors.Length == 0)
                    vertices[i].Diffuse = Color.White.ToArgb();
                else if (i > colors.Length - 1)
                    vertices[i].Diffuse = colors[colors.Length - 1].ToArgb();
                else
                    vertices[i].Diffuse = colors[i].ToArgb();
            }
        }


        /// <summary>
        /// As described in parent class
        /// </summary>
        public override void Init()
        {
            Init(vertices, indexes);
        }


        // That set of index describe the complete 12-triangle cube
        public static short[] indexes = new short[] {
                2,3,6,7,5,
                3,1,2,0,6,
                4,5,0,1
            };


    }
}
