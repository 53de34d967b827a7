/*
 * Section type codes of a RenderWare .dff stream, matched against the type field of each
 * SectionHeader. The values have gaps (no 0x04 or 0x11), so a type read from a file may match no
 * member.
 */
namespace Brume 
{ 
    /// <summary>
    /// Backed by ulong while SectionHeader.sectionType is a uint, so comparisons need an explicit
    /// cast.
    /// </summary>
    public enum DFFConsts : ulong 
    { 
        /// <summary>
        /// Zero, so this is also the value of a default-initialised DFFConsts field.
        /// </summary>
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
        /// From here the codes leave the dense 0x01 to 0x2C run, so no range check can stand in for
        /// matching each value.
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
} 
