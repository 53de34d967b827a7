using System;

namespace Brume
{
	/// <summary>
	/// How the 3D device is set up: screen mode, resolution, depth/stencil buffer and
	/// full-scene antialiasing. Defaults: an 800x600 window with a 24-bit depth buffer and a
	/// stencil buffer, without antialiasing.
	/// </summary>
	public class BrumeInitStates
	{
		public BrumeInitParams Mode = BrumeInitParams.MODE_WINDOW;
		public BrumeInitParams Resolution = BrumeInitParams.RESOLUTION_800x600;
		public BrumeInitParams DepthBufferStencilBuffer = BrumeInitParams.DEPTH_24_STENCIL_4;
		public BrumeInitParams Fsa = BrumeInitParams.FSA_NONE;

		/// <summary> Set once the meshes have had their first initialization. </summary>
		public bool FirstTimeInitialized;
	}
}
