/*
 * Builds a sprite sheet as a single vertex buffer. For each of nbrSprites cells of a texture,
 * taken row by row, it adds four vertices of a quad centred on the origin, each textured with its
 * own cell. Render points StartVertex at the current sprite's first vertex, and the strip's two
 * triangles cover that one quad, so showing another sprite needs no new vertices.
 */
namespace Brume
{
	public class BrumeQuadGridMeshTextured: BrumeSimpleMesh
	{
		private BrumeVertex_PosNormTex1[] vertices;
		
		
		private float textureHeight;

		public float TextureHeight
		{
			get { return textureHeight; }
			set { textureHeight = value; }
		}

		private float textureWidth;

		public float TextureWidth
		{
			get { return textureWidth; }
			set { textureWidth = value; }
		}
		private float fWidth;

		public float Width
		{
			get { return fWidth; }
			set { fWidth = value; }
		}
		
		private float fHeight;

		public float Height
		{
			get { return fHeight; }
			set { fHeight = value; }
		}
		
		private int nbrSprites;
		public int NbrSprites
		{
			get { return nbrSprites; }
			set { nbrSprites = value; }
		}
		
		private int currentSprite;

		public int CurrentSprite
		{
			get { return currentSprite; }
			set { currentSprite = value; }
		}
		
		
		
		public BrumeQuadGridMeshTextured (Brume brume, string name, float fWidth,
		 float fHeight, float textureWidth, float textureHeight, int nbrSprites):base(brume, name)
		{
			this.fWidth = fWidth;
			this.fHeight = fHeight;
			this.textureWidth = textureWidth;
			this.textureHeight = textureHeight;
			this.nbrSprites = nbrSprites;
				currentSprite = 0;
			NbrVertices = nbrSprites * 4;
			
			VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration();
			VertexDeclaration.AddElement (0, BrumeVertexElementType.Position);
			VertexDeclaration.AddElement (0, BrumeVertexElementType.Normal);			
			VertexDeclaration.AddElement (0, BrumeVertexElementType.TexCoords, 0);	

			PrimitiveType = BrumePrimitiveType.TriangleStrip;
			PrimitiveCount = 2;
			
			brume.Meshes.Add (name, this);

		
			vertices = new BrumeVertex_PosNormTex1 [NbrVertices];
			
			float u1, v1, u2, v2;
	
			// Cells per texture row, which needs textureWidth to be at least fWidth, or this is 0
			// and the modulo below throws DivideByZeroException. Example: a 256 wide texture of 32
			// wide cells gives 8, so sprite 10 is column 10 % 8 = 2 and row 10 / 8 = 1, with u1 =
			// 64 / 256 = 0.25 and u2 = 0.375.
			int max = (int)(textureWidth / fWidth);	
			int offset = 0;
			
			for (int i = 0 ; i < nbrSprites ; i++)
			{				
				u1 = ((i % max) * this.fWidth) / textureWidth;
				u2 = u1 + this.fWidth / textureWidth;
				v1 = ((i / max) * this.fHeight) / textureHeight;
				v2 = v1 + this.fHeight / textureHeight;
				
				float size;
		
				if (this.fWidth > this.fHeight)
					size = this.fWidth;
				else
					size = this.fHeight;
					
				// The longer side of the cell becomes 1 and the other side keeps the aspect ratio,
				// so a 32 by 16 cell gives a quad 1 wide and 0.5 high.
				float confFWidth = this.fWidth / size;
				float confFHeight = this.fHeight / size;
				
				
				// The order bottom-left, top-left, bottom-right, top-right makes the two strip
				// triangles. v1 is the cell's top edge in the texture, so the bottom corners take
				// v2.
				vertices[offset].Position = new BrumeVector(-confFWidth / 2, -confFHeight / 2, 0);
				vertices[offset].Normal = new BrumeVector(0, 0, -1);
				vertices[offset].Tu = u1;
				vertices[offset].Tv = v2;
							
				vertices[offset+1].Position = new BrumeVector(-confFWidth / 2, confFHeight / 2, 0); 
				vertices[offset+1].Normal = new BrumeVector(0, 0, -1);
				vertices[offset+1].Tu = u1;
				vertices[offset+1].Tv = v1;
				
				vertices[offset+2].Position = new BrumeVector(confFWidth / 2, -confFHeight / 2, 0);	
				vertices[offset+2].Normal = new BrumeVector(0, 0, -1);
				vertices[offset+2].Tu = u2;
				vertices[offset+2].Tv = v2;
				
				vertices[offset+3].Position = new BrumeVector(confFWidth / 2, confFHeight / 2, 0); 
				vertices[offset+3].Normal = new BrumeVector(0, 0, -1);
				vertices[offset+3].Tu = u2;
				vertices[offset+3].Tv = v1;
				
				
				offset += 4;
			}

		}
		
		public override void Render()
		{			
			// Each sprite owns four consecutive vertices, so sprite n starts at vertex 4n.
			StartVertex = this.currentSprite * 4 ;
			base.Render();
		}
		
		
		public override void Init()
		{
			Init(vertices, null);
		}
		
	}//BrumeQuadGridMeshTextured
}
