/*
 * Loads a video file with DirectX AudioVideoPlayback, resolving its path through BrumeFileManager,
 * and pairs it with a BrumeTexture.
 */
using DirectXVideo = Microsoft.DirectX.AudioVideoPlayback;

namespace Brume
{
    public class BrumeVideoObject
    {
        public DirectXVideo.Video Video;
        public BrumeTexture Texture;

        public BrumeVideoObject(Brume brume, string filename, BrumeTexture texture)
        {
            string absoluteFileName;
            absoluteFileName = BrumeFileManager.GetFullPathForData(filename);
            // FromFile receives the path that GetFullPathForData returned, not the name the caller
            // passed in.
            Video = DirectXVideo.Video.FromFile(absoluteFileName);
            Video.TextureReadyToRender +=
                new DirectXVideo.TextureRenderEventHandler(onTextureReadyToRender);
            Texture = texture;

        }

        /// <summary>
        /// Invoked through Video's TextureReadyToRender event, subscribed in the constructor.
        /// </summary>
        private void onTextureReadyToRender(object sender,
            DirectXVideo.TextureRenderEventArgs e)
        {
        }
        
    }
}
