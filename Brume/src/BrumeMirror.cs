/*
 * Shows a reflection on a textured square by registering a render-target texture with the engine
 * and, on each move, updating the plane stored for that texture and the projection used to sample
 * it. Until the first Move, the stored plane is null.
 */
namespace Brume
{
    /// <summary>
    /// Represents a mirror.
    /// </summary>
    public class BrumeMirror : BrumeSquareTextured
    {
        /// <summary>
        /// The mirror's texture.
        /// </summary>
        BrumeTexture mirrorTexture;

        /// <summary>
        /// BrumeMirror constructor.
        /// </summary>
        /// <param name="brume">Reference to a Brume object instance</param>
        /// <param name="mirrorName">The object's name</param>
        /// <param name="width">The mirror's texture width</param>
        /// <param name="height">The mirror's texture height</param>
        public BrumeMirror(Brume brume, string mirrorName, int width, int height)
        : base(brume, mirrorName)
        {
            mirrorTexture = new BrumeTexture(brume, mirrorName, width, height, 1, BrumeTextureParams.FORMAT_RENDER_TARGET);
            // When the engine renders into a texture, IsVisible hides objects with this flag off,
            // so the mirror stays out of its own reflection.
            RenderStates.RenderOnTexture = false;
            RenderStates.Texture[0] = mirrorTexture;
            RenderStates.TextureStates[0].TextureTransform = BrumeTextureParams.TRANSFORM_PROJECT_4;
            RenderStates.TextureStates[0].TextureCoordinatesIndex = BrumeTextureParams.COORD_CAMERA_SPACE_POSITION_TEX0;
            brume.RenderTextures.Add(mirrorTexture, (BrumePlane)null);
        }

		public override void Move(float fElapsedTime)
		{
            // These are three corners of the square at z = 0. Moved by the local matrix, they lie
            // on the mirror's plane.
            BrumeVector v1 = new BrumeVector(-1, 1, 0);
            BrumeVector v2 = new BrumeVector(1, 1, 0);
            BrumeVector v3 = new BrumeVector(-1, -1, 0);

			BrumeMatrix t = this.GetLocalMatrix();

			v1 = BrumeVector.Transform(v1, t);
			v2 = BrumeVector.Transform(v2, t);
			v3 = BrumeVector.Transform(v3, t);

            BrumePlane mirrorPlane = new BrumePlane(v1, v2, v3);
            mirrorPlane.D *= -1;

            brume.RenderTextures[mirrorTexture] = mirrorPlane;
			
			// This maps projected -1..1 into 0..1, flipping y: x = -1 gives 0, x = 1 gives 1, and
			// y = 1 gives 0.
			BrumeMatrix texTransform = BrumeMatrix.Scaling(0.5f, -0.5f, 0.5f);
			texTransform *= BrumeMatrix.Translation(0.5f, 0.5f, 0.5f);
			
            // ActiveCamera must be set here.
            this.RenderStates.TextureStates[0].TextureTransformMatrix = brume.ActiveCamera.ProjectionMatrix * texTransform;
		}
    }
}
