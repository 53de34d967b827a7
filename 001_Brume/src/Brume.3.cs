using System.Collections; 
using System.Windows.Forms; 
using Microsoft.DirectX; 
using Microsoft.DirectX.Direct3D; 
using Microsoft.DirectX.DirectSound; 
using Microsoft.DirectX.AudioVideoPlayback; 
using System.Collections.Generic; 

namespace Brume 
{ 
    #region Enumerations 

    /// <summary>
    /// Values are single bits so several can be OR-ed into one mask describing what a vertex
    /// carries, e.g. INDEX | NORMAL | COLOR = 0x0B.
    /// </summary>
    public enum BrumeVertexInfos 
    { 
        INDEX=0x00000001, 
        NORMAL=0x00000002, 
        TEXTURE_UV=0x00000004, 
        COLOR=0x00000008 
    } 

    public enum BrumeWindowMessage 
    { 
        ActivateApplication, 
        KeyDown, 
        KeyUp, 
        MouseMove, 
        MouseWheel, 
        LeftButtonDown, 
        LeftButtonDoubleClick, 
        LeftButtonUp, 
        RightButtonUp, 
        RightButtonDown, 
        RightButtonDoubleClick, 
        MiddleButtonUp, 
        MiddleButtonDown, 
        MiddleButtonDoubleClick, 
        XButtonUp, 
        XButtonDown, 
        XButtonDoubleClick 
    } 

    /// <summary>
    /// Bit flags, so each value must stay a distinct power of two; a mask such as 0x14 means vertex
    /// UV plus vertex normal.
    /// </summary>
    public enum DFFObjectConsts : ulong 
    { 
        rwOBJECT_1 = 0x00000001, 
        rwOBJECT_2 = 0x00000002, 
        rwOBJECT_VERTEX_UV = 0x00000004, 
        rwOBJECT_VERTEX_COLOR = 0x00000008, 
        rwOBJECT_VERTEX_NORMAL = 0x00000010, 
        rwOBJECT_32 = 0x00000020, 
        rwOBJECT_64 = 0x00000040 
    } 

    /// <summary>
    /// Chunk type codes matched against values read from model files, so each number must stay
    /// exactly as listed. The enum is ulong because some codes exceed sixteen bits.
    /// </summary>
    public enum DFFConsts : ulong 
    { 
        rwUNDEFINED = 0x00, 
        rwDATA = 0x01, 
        rwSTRING = 0x02, 
        rwEXTENSION = 0x03, 
        rwCAMERA = 0x05, 
        rwTEXTURE = 0x06, 
        rwMATERIAL = 0x07, 
        rwMATERIALLIST = 0x08, 
        rwATOMIC_SECT = 0x09, 
        rwPLANE_SECT = 0x0A, 
        rwWORLD = 0x0B, 
        rwSPLINE = 0x0C, 
        rwMATRIX = 0x0D, 
        rwFRAMELIST = 0x0E, 
        rwGEOMETRY = 0x0F, 
        rwCLUMP = 0x10, 
        rwLIGHT = 0x12, 
        rwUNICODE_STRING = 0x13, 
        rwATOMIC = 0x14, 
        rwTEXTURE_NATIVE = 0x15, 
        rwTEXTURE_DICTIONARY = 0x16, 
        rwANIM_DATABASE = 0x17, 
        rwIMAGE = 0x18, 
        rwSKIN_ANIMATION = 0x19, 
        rwGEOMETRYLIST = 0x1A, 
        rwANIM_ANIMATION = 0x1B, 
        rwTEAM = 0x1C, 
        rwCROWD = 0x1D, 
        rwDELTA_MORPH_ANIMATION = 0x1E, 
        rwRIGHT_TO_RENDER = 0x1F, 
        rwMULTITEXTURE_EFFECT_NATIVE = 0x20, 
        rwMULTITEXTURE_EFFECT_DICT = 0x21, 
        rwTEAM_DICTIONARY = 0x22, 
        rwPLATEFORME_INDEPENDENT_TEXTURE_DICT = 0x23, 
        rwTOC = 0x24, 
        rwPRTSTD_GLOBAL_DATA = 0x25, 
        rwALT_PIPE = 0x26, 
        rwPIPEDS = 0x27, 
        rwPATCH_MESH = 0x28, 
        rwCHUNK_GROUP_START = 0x29, 
        rwCHUNK_GROUP_END = 0x2A, 
        rwUV_ANIM_DICT = 0x2B, 
        rwCOLL_TREE = 0x2C, 
        /// <summary>
        /// Codes from here on are not contiguous with the block above, so a lookup that assumes a
        /// dense range would miss them.
        /// </summary>
        rwMORPH = 0x0105, 
        rwSKIN = 0x0116, 
        rwHANIM = 0x011E, 
        rwMATERIAL_EFFECTS = 0x0120, 
        rwBIN_MESH = 0x050E, 
        rwPS2_GEOMETRY_DATA = 0x0510, 
        rwLOCK = 0xF21E, 
        rwUNKNOWN0 = 0x253F2F8, 
        rwUNKNOWN1 = 0x253F2F9, 
        rwUNKNOWN2 = 0x253F2FD, 
        rwFRAME = 0x253F2FE 
    } 

    #endregion 

    #region Interfaces 
    /// <summary>
    /// Sorts the list in place; callers keep the same list instance.
    /// </summary>
    public interface ISorter 
    { 
        void Sort(IList list); 
    } 

    /// <summary>
    /// Element moves used by sorters, so a sort can run on any IList without knowing the element
    /// type.
    /// </summary>
    public interface ISwap 
    { 
        void Swap(IList array, int left, int right); 
        /// <summary>
        /// Copies the element at right into position left, unlike Swap, which exchanges both.
        /// </summary>
        void Set(IList array, int left, int right); 
        void Set(IList array, int left, object obj); 
    } 
    #endregion 

    #region Useful Structures 
    /// <summary>
    /// Position and text of one message to be shown.
    /// </summary>
    public struct MessageStruct { 
        public float x; 
        public float y; 
        public string msg; 
    } 

    /// <summary>
    /// Pairs a frame index with a geometry index read from a model file.
    /// </summary>
    public struct DffMeshAtomic 
    { 
        public int frame; 
        public int geometry;  
    }; 
    #endregion
} 
