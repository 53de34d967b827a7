using Microsoft.DirectX.Direct3D;

namespace Brume
{
    /// <summary>
    /// One mesh of a complex mesh (an .x mesh container or a DFF geometry): the graphic mesh,
    /// one material, texture and alpha flag per subset, the bounding volumes and the skin.
    /// Geometries of the same frame are chained through nextGeometry.
    /// </summary>
    public class BrumeMeshGeometry
    {
        public Mesh                 mesh;
        public string               meshName;
        public string               meshFilename;
        public bool                 mipmapped;

        public int                  dwNumMaterials;
        public BrumeMaterial[]      meshMaterials;
        public BrumeTexture[]       meshTextures;
        // texture name of each subset, for meshes whose textures load later (DFF)
        public string[]             textureNames;
        // true for the subsets drawn in the alpha pass
        public bool[]               alpha;
        // a reference point per subset
        public BrumeVector[]        positions;

        // a negative radius means not computed
        public float                boundingSphereRadius = -1;
        public BrumeVector          boundingSpherePos;
        public BrumeVector          minPt;
        public BrumeVector          maxPt;

        // null for a mesh without bones
        public SkinningInfo         skinningInfo;

        public BrumeMeshGeometry    nextGeometry;
    }
}
