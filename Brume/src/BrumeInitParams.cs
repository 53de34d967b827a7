using Microsoft.DirectX;

namespace Brume
{
	/// <summary>
	/// Enumerations for initialisation options
	/// </summary>
	public enum BrumeInitParams
	{
		/// <summary>
        /// Graphic mode is fullscreen
		/// </summary>
		MODE_FULLSCREEN = 0,
        
        /// <summary>
        /// Graphic mode is window
        /// </summary>
        MODE_WINDOW,
		
		/// <summary>
		/// Resolution mode 800x600x32b
		/// </summary>
		RESOLUTION_800x600,

		/// <summary>
		/// Resolution mode 1024x768x32b
		/// </summary>
		RESOLUTION_1024x768,

		/// <summary>
		/// Resolution mode 1280x1024x32b
		/// </summary>
		RESOLUTION_1280x1024,

        /// <summary>
        /// Resolution mode 1600x1200x32b
        /// </summary>
        RESOLUTION_1600x1200,
		
		/// <summary>
		/// no Z-buffer and no stencil buffer
		/// </summary>
        DEPTH_NONE_STENCIL_NONE,

		/// <summary>
		/// 24-bits Z-buffer and 4-bits stencil buffer
		/// </summary>
        DEPTH_24_STENCIL_4,
        
        /// <summary>
        /// no multi-sampling
        /// </summary>
        FSA_NONE,

        /// <summary>
        /// 1x Multi-sampling
        /// </summary>
        FSA_NON_MASKABLE_1
    }
}
