using System;


using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace Brume
{
    /// <summary>
    /// Brume texture wrapper
    /// </summary>
    public class BrumeTexture
    {
        private Brume brume;

        /// <summary>
        /// TexturName
        /// </summary>
        public string Name;

        /// <summary>
        /// Path
        /// </summary>
        public string Path;

        /// <summary>
        /// Height
        /// </summary>
        public int TextureHeight;

        /// <summary>
        /// width
        /// </summary>
        public int TextureWidth;

        /// <summary>
        /// transparent by bytes
        /// </summary>
        public bool HasAlpha;

        /// <summary>
        /// Numbers of mipmap levels
        /// </summary>
        public int MipmapLevels;

        /// <summary>
        /// Texture format used
        /// </summary>
        public BrumeTextureParams TextureFormat;

        private BrumeTextureImplementation textureImpl;

        /// <summary>
        /// Load from file
        /// </summary>
        /// <param name="brume">The brume instance</param>
        /// <param name="filename">the file path</param>
        public BrumeTexture(Brume brume, string filename) {
            this.brume = brume;
            Name = filename;
            HasAlpha = false;
            // The texture is registered before the back end loads, so the entry exists even if
            // loading throws.
            this.brume.Textures.Add(filename, this);

            // The back end fills Path, size, mipmap count, alpha flag and format through the ref
            // arguments.
            textureImpl = this.brume.GraphicApi.LoadTexture(filename, ref Path, ref TextureWidth, ref TextureHeight, ref MipmapLevels, ref HasAlpha, ref TextureFormat);
        }

        /// <summary>
        /// Generates a new Texture
        /// </summary>
        /// <param name="brume"></param>
        /// <param name="name"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="mipmapLevel"></param>
        public BrumeTexture(Brume brume, string name, int width, int height, int mipmapLevels, BrumeTextureParams textureFormat) {
            this.brume = brume;

            Name = name;
            TextureWidth = width;
            TextureHeight = height;
            MipmapLevels = mipmapLevels;
            TextureFormat = textureFormat;
            HasAlpha = false;
            this.brume.Textures.Add(name, this);

            // This texture is created by the back end rather than loaded, and it is keyed by name,
            // not by a file.
            textureImpl = this.brume.GraphicApi.CreateTexture(width, height, mipmapLevels, textureFormat);
        }

        #region Comparison

        /// <summary>
        /// Two wrappers are equal when they share the same implementation instance. Two wrappers
        /// whose implementations are both null are also equal.
        /// </summary>
        public static bool operator==(BrumeTexture left, BrumeTexture right) {
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null)) {
                return true;
            }
            if (!ReferenceEquals(left, null) && ReferenceEquals(right, null)) {
                return false;
            } else if (ReferenceEquals(left, null) && !ReferenceEquals(right, null)) {
                return false;
            }

            return left.textureImpl == right.textureImpl;
        }

        public static bool operator!=(BrumeTexture left, BrumeTexture right) {
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null)) {
                return false;
            }
            if (!ReferenceEquals(left, null) && ReferenceEquals(right, null)) {
                return true;
            } else if (ReferenceEquals(left, null) && !ReferenceEquals(right, null)) {
                return true;
            }

            return left.textureImpl != right.textureImpl;
        }

        /// <summary>
        /// Equals and GetHashCode keep object identity, so hashed collections and Equals can treat
        /// two textures as different while == treats them as equal.
        /// </summary>
        public override bool Equals(object obj) {
            return base.Equals(obj);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        #endregion

        /// <summary>
        /// copy texture data to byte buffer
        /// </summary>
        /// <returns>byte buffer</returns>
        public byte[] GetByteBuffer() {
            return textureImpl.GetByteBuffer();
        }

        /// <summary>
        /// set byte buffer to texture
        /// </summary>
        /// <param name="level">level to which it is copied</param>
        /// <param name="buffer">buffer holds the data</param>
        /// <param name="size">size of byte buffer</param>
        public void SetByteBuffer(int level, byte[] buffer, int size) {
            textureImpl.SetByteBuffer(level, buffer, size);
        }

        /// <summary>
        /// returns graphics object to this texture
        /// </summary>
        /// <returns></returns>
        public Graphics GetGraphics() {
            return textureImpl.GetGraphics();
        }

        /// <summary>
        /// releases the graphics object of this texture
        /// </summary>
        public void ReleaseGraphics() {
            textureImpl.ReleaseGraphics();
        }

        /// <summary>
        /// Return internal implementation texture
        /// </summary>
        /// <returns></returns>
        public BrumeTextureImplementation GetInternal() {
            return textureImpl;
        }

        // For replacing the internal implementation when context is lost
        /// <summary>
        /// Sets the texture internal
        /// </summary>
        /// <param name="textureImpl"></param>
        public void SetInternal(BrumeTextureImplementation textureImpl) {
            // The previous implementation is disposed before the swap, so no one may keep using
            // it. Passing the current instance keeps it as it is.
            if (this.textureImpl != null && this.textureImpl != textureImpl) {
                this.textureImpl.Dispose();
            }
            this.textureImpl = textureImpl;
        }
    }
}
