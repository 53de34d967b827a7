using System;

namespace Brume {
	/// <summary>
	/// DirectX 9 texture implementation.
	/// </summary>
	internal class DirectX9Texture : BrumeTextureImplementation, IDisposable {
		/// <summary>
		/// DirectX texture.
		/// </summary>
		Microsoft.DirectX.Direct3D.BaseTexture texture;

		/// <summary>
		/// DirectX texture surface.
		/// </summary>
		Microsoft.DirectX.Direct3D.Surface surface;

		/// <summary>
		/// Drawing graphics.
		/// </summary>
		System.Drawing.Graphics graphics;

		/// <summary>
		/// Texture real width.
		/// </summary>
		int textureWidth = -1;

		/// <summary>
		/// Texture real height.
		/// </summary>
		int textureHeight = -1;

		/// <summary>
		/// Takes ownership of the texture, which Dispose and SetTexture release.
		/// </summary>
		public DirectX9Texture(Microsoft.DirectX.Direct3D.BaseTexture texture, int textureWidth, int textureHeight) {
			this.texture = texture;
			this.textureWidth = textureWidth;
			this.textureHeight = textureHeight;
		}

		/// <summary>
		/// Get a byte copy of the backbuffer.
		/// </summary>
		/// <returns>Byte copy.</returns>
		public byte[] GetByteBuffer() {
			if (texture is Microsoft.DirectX.Direct3D.Texture) {
				int pitch = 0;
				Microsoft.DirectX.GraphicsStream graphStream = ((Microsoft.DirectX.Direct3D.Texture) texture).LockRectangle(0, 0, out pitch);
				// Rows are packed tightly at 4 bytes per pixel, so the result leaves out any pitch
				// padding.
				byte[] returned = new byte[textureHeight*textureWidth*4];
				int posOriginal = 0;
				for(int i=0; i<textureHeight; i++) {
					graphStream.Read(returned, posOriginal, textureWidth*4);
					// Skips the padding at the end of each locked row.
					graphStream.Seek(pitch-textureWidth*4, System.IO.SeekOrigin.Current);
					posOriginal += textureWidth*4;
				}
				((Microsoft.DirectX.Direct3D.Texture) texture).UnlockRectangle(0);
				return returned;
			}
			// Returns null for textures that are not 2D, such as cube textures.
			return null;
		}

		/// <summary>
		/// Get the id surface GraphicForm.
		/// </summary>
		/// <returns>GraphicsDC.</returns>
		public System.Drawing.Graphics GetGraphics() {
			if (texture is Microsoft.DirectX.Direct3D.Texture) {
				Microsoft.DirectX.Direct3D.SurfaceDescription surfacedesc = ((Microsoft.DirectX.Direct3D.Texture) texture).GetLevelDescription(0);
				// Only these formats can give a GDI device context.
				if (surfacedesc.Format != Microsoft.DirectX.Direct3D.Format.R5G6B5 && surfacedesc.Format != Microsoft.DirectX.Direct3D.Format.X1R5G5B5 
						&& surfacedesc.Format != Microsoft.DirectX.Direct3D.Format.X8R8G8B8 && surfacedesc.Format != Microsoft.DirectX.Direct3D.Format.R8G8B8) {
					throw new BrumeException("DirectX9Texture.GetGraphics() : texture format (" + surfacedesc.Format + ") not supported with DC (you must use R5G6B5, X1R5G5B5, R8G8B8 or X8R8G8B8)");
				}
				// Releases any surface left from an earlier call that ReleaseGraphics did not
				// close.
				if (surface != null) surface.Dispose();
				surface = ((Microsoft.DirectX.Direct3D.Texture) texture).GetSurfaceLevel(0);
				graphics = surface.GetGraphics();
				return graphics;
			}
			return null;
		}

		/// <summary>
		/// Release graphic form and surface (MUST BE CALLED AFTER EACH GetGraphics()!)
		/// </summary>
		public void ReleaseGraphics() {
			// Throws if GetGraphics was not called first, since the graphics and surface are then
			// null.
			this.graphics.Dispose();
			this.graphics = null;
			this.surface.Dispose();
			this.surface = null;
		}

		/// <summary>
		/// Set a byte buffer to texture.
		/// </summary>
		/// <param name="level">Level.</param>
		/// <param name="buffer">Byte buffer.</param>
		/// <param name="size">Buffer size.</param>
		public void SetByteBuffer(int level, byte[] buffer, int size) {
			if (texture is Microsoft.DirectX.Direct3D.Texture) {
				// The buffer is written as one block, so it must already match the pitch of the
				// locked level.
				Microsoft.DirectX.GraphicsStream graphStream = ((Microsoft.DirectX.Direct3D.Texture) texture).LockRectangle(level, 0);
				graphStream.Write(buffer, 0, size);
				((Microsoft.DirectX.Direct3D.Texture) texture).UnlockRectangle(level);
			}
		}

		/// <summary>
		/// Dispose the D3D texture.
		/// </summary>
		public void Dispose() {
			if (texture != null) texture.Dispose();
			if (surface != null) surface.Dispose();
			// Suppresses finalization for this object.
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Get D3D texture.
		/// </summary>
		/// <returns>Texture.</returns>
		public Microsoft.DirectX.Direct3D.Texture GetTexture() {
			if (texture is Microsoft.DirectX.Direct3D.Texture) {
 				return (Microsoft.DirectX.Direct3D.Texture) texture;
			}
			return null;
		}

		public Microsoft.DirectX.Direct3D.BaseTexture GetBaseTexture() {
			return texture;
		}

		/// <summary>
		/// Set D3D texture.
		/// </summary>
		/// <param name="texture">Texture.</param>
		public void SetTexture(Microsoft.DirectX.Direct3D.Texture texture) {
			// The old texture is disposed, so callers must not keep using it after it is replaced.
			if (this.texture != null) this.texture.Dispose();
			this.texture = texture;
		}

	}
}
