/*
 * Render option values, grouped by prefix, each group passed to its matching BrumeGraphicApi
 * setter such as SetCulling or SetFillMode.
 */
namespace Brume
{
    /// <summary>
    /// Enumerations for render options
    /// </summary>
    public enum BrumeRenderParams
    {
        /// <summary>
        /// Only this member has an explicit value; the rest count up from it, so inserting a member
        /// shifts every later value.
        /// </summary>
        PERSPECTIVE_RESET = 0,
        PERSPECTIVE_DEFAULT,
        PERSPECTIVE_HUD,
        PERSPECTIVE_INFINITE,
        
        CULLING_NO,
        CULLING_CLOCK,
        CULLING_COUNTERCLOCK,
        
        SHADING_FLAT,
        SHADING_GOURAUD,
        SHADING_PHONG,
        
        ALPHATESTING_NO,
        ALPHATESTING_GREATHEREQUAL,
        
        ALPHABLENDING_NO,
        ALPHABLENDING_INVERTSOURCE,
        ALPHABLENDING_TEXTUREALPHA,
        
        FILL_POINT,
        FILL_WIREFRAME,
        FILL_SOLID,
        
        SPECULAR_NONE,

        COLOR_SOURCE_COLOR1,
        COLOR_SOURCE_COLOR2,
        COLOR_SOURCE_MATERIAL,

        STENCIL_NO,
        STENCIL_ALWAYS_INCREMENT
    }
}
