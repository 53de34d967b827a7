namespace Brume {
	/// <summary>
	/// Terrain class.
	/// </summary>
	public class BrumeTerrain : BrumeSquareTextured {
		/// <summary>
		/// Terrain texture.
		/// </summary>
		private BrumeTexture terrainTexture;
		/// <summary>
		/// Terrain texture width.
		/// </summary>
		private int terrainWidth;
		/// <summary>
		/// Terrain texture height.
		/// </summary>
		private int terrainHeight;
		/// <summary>
		/// Height field factor.
		/// </summary>
		private float heightFactor;


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="brume">Main instance.</param>
		/// <param name="terrainName">Terrain name (identifier).</param>
		/// <param name="terrainTexture">Terrain texture.</param>
		/// <param name="terrainWidth">Texture width.</param>
		/// <param name="terrainHeight">Texture height.</param>
		/// <param name="heightFactor">Height field factor.</param>
		public BrumeTerrain(Brume brume, string terrainName, BrumeTexture terrainTexture, int terrainWidth, int terrainHeight, float heightFactor) : base(brume, terrainName, terrainWidth - 2, terrainHeight - 2) {
			// The base square gets two fewer cells on each axis than the texture has pixels.
			this.terrainTexture = terrainTexture;
			this.terrainWidth = terrainWidth;
			this.terrainHeight = terrainHeight;
			this.heightFactor = heightFactor;

			// The height factor is clamped to the range 0 to 1, so the largest depth is 255 units
			// for a full red channel.
			if (this.heightFactor < 0.0f) {
				this.heightFactor = 0.0f;
			}
			if (this.heightFactor > 1.0f) {
				this.heightFactor = 1.0f;
			}

			// The square is turned to face downward, which is why heights are later written as
			// negative Z.
			Orient(new BrumeVector(0.0f, -1.0f, 0.0f), new BrumeVector(0.0f, 0.0f, -1.0f));
			// The vertex buffer is marked dynamic because Init rewrites every vertex whenever the
			// height texture changes.
			Mesh.VbDynamic = true;
		}

		/// <summary>
		/// Re-init the mesh (recalculate z coordinate).
		/// <note>You must call this method when you are changing the height texture. (Just like a video refresh).</note>
		/// </summary>
		public override void Init() {
			byte[] buffer = terrainTexture.GetByteBuffer();
			BrumeVertex_PosNormTex1[] vertexBuffer = (BrumeVertex_PosNormTex1[]) Mesh.GetVertexBuffer(typeof(BrumeVertex_PosNormTex1));

			for(int i=0; i<vertexBuffer.Length; i++) {
				// Maps a vertex coordinate near -0.5 to 0.5 onto a pixel column, for example 0.5
				// on a 64 wide texture gives 0.5*63+32 = 63.
				int x = (int) (vertexBuffer[i].Position.X * (terrainTexture.TextureWidth-1) + terrainTexture.TextureWidth/2);
				int y = (int) (-vertexBuffer[i].Position.Y * (terrainTexture.TextureHeight-1) + terrainTexture.TextureHeight/2);
				// Index of the pixel in a row-major buffer with 4 bytes per pixel.
				int pos = y * terrainTexture.TextureWidth + x;
				// Only the first byte of each pixel is used as the height.
				float col = buffer[pos*4] * heightFactor;

				vertexBuffer[i].Position.Z = -col;

			}

			// The edited copy must be written back for the new heights to take effect.
			Mesh.SetVertexBuffer(vertexBuffer);
			
		}
	}
}
