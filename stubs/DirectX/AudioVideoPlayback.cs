// Stand-in for Managed DirectX 9 (AudioVideoPlayback): a Video that opens an existing file and plays
// nothing, so TextureReadyToRender is never raised.
using System;
using System.IO;

namespace Microsoft.DirectX.AudioVideoPlayback
{
	public delegate void TextureRenderEventHandler(object sender, TextureRenderEventArgs e);

	public class TextureRenderEventArgs : EventArgs
	{
	}

	public class Video : IDisposable
	{
		public event TextureRenderEventHandler TextureReadyToRender { add { } remove { } }

		/// <summary>Throws FileNotFoundException for a missing file, as opening it would fail.</summary>
		public static Video FromFile(string fileName)
		{
			if (!File.Exists(fileName))
				throw new FileNotFoundException("Video file not found.", fileName);
			return new Video();
		}

		public void Play() { }

		public void Stop() { }

		public void Dispose() { }
	}
}
