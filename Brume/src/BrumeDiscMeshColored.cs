using System.Drawing;

namespace Brume
{
    /// <summary>
    /// Triangle fan stored as a list: a centre vertex plus nbrSubdiv rim points, with one triangle
    /// per rim segment and one diffuse colour for every vertex.
    /// </summary>
    public class BrumeDiscMeshColored : BrumeSimpleMesh
    {

        #region Properties

        /// <summary>
        /// Vertices for stocking a mesh.
        /// </summary>
        private BrumeVertex_PosNormalDiff [] vertices;

        public short [] indexes;


        private float radius;
        private int nbrSubdiv;
        private int color;

        /// <summary>
        /// Return radius.
        /// </summary>
        public float Radius
        {
            get
            {
                return radius;
            }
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

        /// <summary>
        /// Return color, as an ARGB value.
        /// </summary>
        public int Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        #endregion

        #region Constructors

        public BrumeDiscMeshColored (Brume brume, string name, float radius, int nbrSubdiv, Color color)
            : base (brume, name)
        {
            this.radius = radius;
            this.nbrSubdiv = nbrSubdiv;
            this.color = color.ToArgb ();
            NbrVertices = nbrSubdiv + 1;
            NbrIndices = nbrSubdiv * 3;
            VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration ();
            VertexDeclaration.AddElement (0, BrumeVertexElementType.Position);
            VertexDeclaration.AddElement (0, BrumeVertexElementType.Normal);
            VertexDeclaration.AddElement (0, BrumeVertexElementType.Diffuse);
            PrimitiveType = BrumePrimitiveType.TriangleList;
            PrimitiveCount = nbrSubdiv;
            //
            this.brume.Meshes.Add (name, this);
            //
            vertices = new BrumeVertex_PosNormalDiff [NbrVertices];
            indexes = new short [NbrIndices];
            float angle = 2.0f * (float)System.Math.PI / nbrSubdiv;
            vertices [0].Position = new BrumeVector (0.0f, 0.0f, 0.0f);
            vertices [0].Normal = new BrumeVector (0.0f, 0.0f, -1.0f);
            vertices [0].Diffuse = this.color;
            for (int i = 1; i <= nbrSubdiv; i++)
            {
                float x = (float)System.Math.Cos ((i - 1) * angle);
                float y = (float)System.Math.Sin ((i - 1) * angle);
                vertices [i].Position = new BrumeVector (x * radius, y * radius, 0.0f);
                vertices [i].Normal = vertices [0].Normal;
                vertices [i].Diffuse = this.color;
                // Triangle i joins the centre to rim point i and the next one, the last wrapping
                // round to rim point 1.
                indexes [(i - 1) * 3] = 0;
                indexes [(i - 1) * 3 + 1] = (short)(i == nbrSubdiv ? 1 : i + 1);
                indexes [(i - 1) * 3 + 2] = (short)i;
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
