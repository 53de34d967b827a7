/*
 * Builds a colored arrow as seven line segments over 14 vertices, with no index buffer. A shaft
 * runs from the origin to the vector, then six short barbs end at its tip. Each barb starts at 0.9
 * times the vector turned by a rotation that accumulates across loop passes.
 */
using System.Drawing;

namespace Brume {
	/// <summary>
	/// Mesh to represent a vector.
	/// </summary>
	public class BrumeVectorMeshColored : BrumeSimpleMesh {
		public BrumeVertex_PosNormalDiff[] vertices;

		private BrumeVector vector;
		public BrumeVector Vector {
			get { return vector; }
			set { vector = value; }
		}
	
		private Color color;
		public Color Color {
			get { return color; }
			set { color = value; }
		}

		public BrumeVectorMeshColored(Brume brume, string name, Color color) : this(brume, name, new BrumeVector(0,0,-1), color) { }

		public BrumeVectorMeshColored(Brume brume, string name) :this(brume, name, new BrumeVector(0,0,-1), Color.White) { }

		public BrumeVectorMeshColored(Brume brume, string name, BrumeVector vector, Color color) : base(brume, name) {
			
			this.vector = vector;
			this.color = color;

			NbrVertices = 4 * 3 + 2; // First 2 vertices are for the main vector.
			VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration();
			VertexDeclaration.AddElement(0, BrumeVertexElementType.Position);
			VertexDeclaration.AddElement(0, BrumeVertexElementType.Normal);
			VertexDeclaration.AddElement(0, BrumeVertexElementType.Diffuse);

			PrimitiveType = BrumePrimitiveType.LineList;
			PrimitiveCount = NbrVertices/2;
			this.brume.Meshes.Add(name, this);
			
			vertices = new BrumeVertex_PosNormalDiff[NbrVertices];
			vertices[0].Position = new BrumeVector(0,0,0);
			vertices[0].Diffuse = color.ToArgb();
			vertices[1].Position = vector;
			vertices[1].Diffuse = color.ToArgb();

			float radian = 0;
			BrumeMatrix rot = BrumeMatrix.Identity;
			// rots starts at 0.0833 radians about Z, and each pass multiplies one more rotation
			// onto it, so a barb's turn includes every earlier one. Pass 2 uses 0.1666 about Z and
			// pass 4 uses 0.0833 about Z.
			BrumeMatrix rots = BrumeMatrix.RotationZ(0.0833f);
			BrumeVector k;
			BrumeVector u;
			for(int i=2; i<NbrVertices; i+=2) {
				switch(i) {
					case 2: // Z+
						radian = 0.0833f;
						rots = rots * BrumeMatrix.RotationZ(radian);
						break;
					case 4: // Z-
						radian = -0.0833f;
						rots = rots * BrumeMatrix.RotationZ(radian);
						break;
					case 6: // X+
						radian = 0.0833f;
						rots = rots * BrumeMatrix.RotationX(radian);
						break;
					case 8: // X-
						radian = -0.0833f;
						rots = rots * BrumeMatrix.RotationX(radian);
						break;
					case 10: // Y+
						radian = 0.0833f;
						rots = rots * BrumeMatrix.RotationY(radian);
						break;
					case 12: // Y-
						radian = -0.0833f;
						rots = rots * BrumeMatrix.RotationY(radian);
						break;
					default:
						break;
				}
				// Only the first row of rot is read. Loading the vector there and multiplying by
				// rots gives the vector transformed by rots in row-vector form.
				rot.M11 = vector.X;
				rot.M12 = vector.Y;
				rot.M13 = vector.Z;
				rot = rot * rots;
				k.X = rot.M11;
				k.Y = rot.M12;
				k.Z = rot.M13;
				k = k * 0.9f;
				// u spans from the barb start to the tip, so vertices[i+1] = k + u is the vector
				// itself. For the default (0,0,-1), turns about Z leave it unchanged, so the first
				// two barbs run from (0,0,-0.9) to the tip along the shaft.
				u = vector - k;
				vertices[i].Position = k;
				vertices[i].Diffuse = color.ToArgb();
				vertices[i+1].Position = k + u;
				vertices[i+1].Diffuse = color.ToArgb();
			}

		}
		
		public override void Init() {
			Init(vertices, null);
		}

	}
}
