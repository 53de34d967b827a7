/*
 * Back-end texture handle that BrumeTexture forwards byte, Graphics and Dispose calls to.
 */
using System.Drawing;

namespace Brume
{
    public interface BrumeTextureImplementation
    {
        byte[] GetByteBuffer();

        void SetByteBuffer(int level, byte[] buffer, int size);

        Graphics GetGraphics();

        void ReleaseGraphics();

        void Dispose();
    }
}
