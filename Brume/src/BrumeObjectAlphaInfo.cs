/*
 * Record of an object, its geometry, a subset and alphaZ; subset and alphaZ both start at -1.
 */
namespace Brume
{
    public class BrumeObjectAlphaInfo
    {
        public BrumeObject          alphaObj;
        public BrumeMeshGeometry    geo;
        public int                  subset  = -1;
        public float                alphaZ  = -1;
    }
}
