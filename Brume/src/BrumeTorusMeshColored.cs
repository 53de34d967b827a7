/*
 * Builds a colored torus as an indexed triangle list. A cross-section circle is swept around the Y
 * axis into a grid of (torusPrecision+1)² vertices, and each grid cell becomes two triangles. The
 * geometry is computed only in the constructor, and Init hands it to the base mesh, so later
 * changes to the radius or precision properties do not reshape it.
 */
using System.Drawing;

namespace Brume {
	/// <summary>
	/// Mesh to represent a torus.
	/// </summary>
	public class BrumeTorusMeshColored : BrumeSimpleMesh {
		public BrumeVertex_PosNormalDiff[] vertices;
		public short[] indexes;

		private float holeRadius;
		private float torusRadius;
		private int torusPrecision;

		private int color;
		public int Color {
			get { return color; }
			set { color = value; }
		}

		public float HoleRadius {
			get { return holeRadius; }
			set { holeRadius = value; }
		}

		public float TorusRadius {
			get { return torusRadius; }
			set { torusRadius = value; }
		}

		public int TorusPrecision {
			get { return torusPrecision; }
			set { torusPrecision = value; }
		}

		public BrumeTorusMeshColored(Brume brume, string name, float holeRadius, float torusRadius, int torusPrecision, Color color) : base(brume, name) {
			this.holeRadius = holeRadius;
			this.torusRadius = torusRadius;
			this.torusPrecision = torusPrecision;
			this.color = color.ToArgb();

			// With torusPrecision 4 there are 5*5 = 25 vertices and 2*4*4*3 = 96 indices, which
			// make 32 triangles. The extra row and column repeat the 0° positions, so the seam has
			// its own vertices.
			NbrVertices = (torusPrecision+1)*(torusPrecision+1);
			NbrIndices = 2*torusPrecision*torusPrecision*3;
			VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration();
			VertexDeclaration.AddElement(0, BrumeVertexElementType.Position);
			VertexDeclaration.AddElement(0, BrumeVertexElementType.Normal);
			VertexDeclaration.AddElement(0, BrumeVertexElementType.Diffuse);

			PrimitiveType = BrumePrimitiveType.TriangleList;
			PrimitiveCount = NbrIndices/3;
			this.brume.Meshes.Add(name, this);
			
			vertices = new BrumeVertex_PosNormalDiff[NbrVertices];
			// Indices are shorts, so vertex numbers must stay below 32768, which holds up to
			// torusPrecision 180 (181² = 32761).
			indexes = new short[NbrIndices];

			// Distance from the Y axis to the tube centre: with holeRadius 1 and torusRadius 0.5,
			// the tube spans 1 to 2 from the axis.
			float ray = this.holeRadius + this.torusRadius;
			BrumeMatrix rot = BrumeMatrix.Identity;
			BrumeVector p;
			for(int i=0; i<torusPrecision+1; i++) {
				rot = BrumeMatrix.RotationZ(BrumeAngle.ToRadian(i*360f/torusPrecision));
				p = BrumeVector.Transform(new BrumeVector(torusRadius,0,0), rot);
				vertices[i].Position = p + new BrumeVector(ray,0,0);
				vertices[i].Normal = BrumeVector.Normalize(p);
				vertices[i].Diffuse = color.ToArgb();
			}
			// Ring i is ring 0 rotated by i*360/torusPrecision degrees about Y, normals included,
			// so ring torusPrecision lands back on ring 0.
			for(int i=1; i<torusPrecision+1; i++) {
				for(int j=0; j<torusPrecision+1; j++) {
					rot = BrumeMatrix.RotationY(BrumeAngle.ToRadian(i*360f/torusPrecision));
					p = BrumeVector.Transform(vertices[j].Position, rot);
					vertices[i*(torusPrecision+1)+j].Position = p;
					vertices[i*(torusPrecision+1)+j].Normal = BrumeVector.Transform(vertices[j].Normal, rot);
					vertices[i*(torusPrecision+1)+j].Diffuse = color.ToArgb();
				}
			}
			// Cell (i, j) yields triangles (i,j),(i+1,j),(i,j+1) and (i,j+1),(i+1,j),(i+1,j+1),
			// stored as six indices per cell.
			for(int i=0; i<torusPrecision; i++) {
				for(int j=0; j<torusPrecision; j++) {
					indexes[(i*torusPrecision+j)*2*3+0] = (short)(i*(torusPrecision+1) + j);
					indexes[(i*torusPrecision+j)*2*3+1] = (short)((i+1)*(torusPrecision+1) + j);
					indexes[(i*torusPrecision+j)*2*3+2] = (short)(i*(torusPrecision+1) + j+1);
					indexes[((i*torusPrecision+j)*2+1)*3+0] = (short)(i*(torusPrecision+1) + j+1);
					indexes[((i*torusPrecision+j)*2+1)*3+1] = (short)((i+1)*(torusPrecision+1) + j);
					indexes[((i*torusPrecision+j)*2+1)*3+2] = (short)((i+1)*(torusPrecision+1) + j+1);
				}
			}

		}
		
		public override void Init() {
			Init(vertices, indexes);
		}

	}
}
