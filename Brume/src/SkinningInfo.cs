using Microsoft.DirectX.Direct3D;

namespace Brume
{
    /// <summary>
    /// Bones of a skinned BrumeMeshGeometry. Bone i has the name boneNames[i], the offset
    /// matrix offsetMatrices[i] and the frame frames[i]; at render time skinningBuffer[i] is
    /// the object standing for that frame.
    /// </summary>
    public class SkinningInfo
    {
        public int                  nbrBones;
        public string[]             boneNames;
        public BrumeMatrix[]        offsetMatrices;
        // vertex influences, when the skin is built by the engine (DFF)
        public BoneInfo[]           bones;

        // blended mesh: bones per face and the bone combination of each subset
        public int                  MaxFaceInfl;
        public BoneCombination[]    boneCombinationTable;

        public BrumeMeshFrame[]     frames;
        public BrumeObject[]        skinningBuffer;
    }
}
