/*
 * Declares the shared enumerations and plain value structs used by the engine's 3D code: vertex
 * element kinds, one flat list of texture stage parameters, a timed translation key, and a family
 * of vertex layouts. There are no methods or state. Every vertex struct implements
 * BrumeVertexFormat and differs from the others only in which of position, normal, packed diffuse
 * colour, texture coordinate pairs and tangent it carries, and in what order.
 */
using System.Windows.Forms; 
using Microsoft.DirectX; 
using Microsoft.DirectX.Direct3D; 
using Microsoft.DirectX.DirectSound; 
using Microsoft.DirectX.AudioVideoPlayback; 

namespace Brume 
{ 
    #region Useful Enumerations 

    /// <summary> 
    /// Vertex elements types 
    /// </summary> 
    public enum BrumeVertexElementType 
    { 
        /// <summary>
        /// Numbering starts at 1, so the enum's default value 0 matches no named member and an
        /// unset value can be told apart from any real element kind.
        /// </summary>
        Position      = 1, 
        BlendWeights  = 2, 
        BlendIndices  = 3, 
        Normal        = 4, 
        Diffuse       = 5, 
        Specular      = 6, 
        TexCoords     = 7, 
        Binormal      = 8, 
        Tangent       = 9 
    } 

    /// <summary>
    /// One flat enum holds several groups told apart only by prefix: ARG_ stage arguments, OP_ and
    /// OPCOLOR_ operations, COORD_ coordinate sources, and TRANSFORM_, FILTERING_, ADDRESSING_ and
    /// FORMAT_ values. Members take implicit values from 0 in declaration order, so inserting or
    /// moving one renumbers every member after it.
    /// </summary>
    public enum BrumeTextureParams 
    { 
        ARG_CONSTANT, ARG_TEMP_REGISTER, ARG_TEXTURE_FACTOR, ARG_TEXTURE, 
        ARG_SPECULAR, ARG_CURRENT, ARG_DIFFUSE, OP_DISABLE, OP_SELECT_ARG1, OP_SELECT_ARG2, 
        OP_MODULATE, OP_MODULATE_2X, OP_MODULATE_4X, OP_ADD, OP_ADD_SIGNED, 
        OP_ADD_SIGNED_2X, OP_ADD_SMOOTH, OP_SUBSTRACT, OP_DOT_PRODUCT3, OP_BLEND_DIFFUSE_ALPHA, 
        OP_BLEND_TEXTURE_ALPHA, OP_BLEND_FACTOR_ALPHA, OP_BLEND_TEXTURE_ALPHA_PM, OP_BLEND_CURRENT_ALPHA, OP_PRE_MODULATE, 
        OPCOLOR_MODULATE_ALPHA_ADD_COLOR, OPCOLOR_MODULATE_COLOR_ADD_ALPHA, OPCOLOR_MODULATE_INVERT_ALPHA_ADD_COLOR, 
        OPCOLOR_MODULATE_INVERT_COLOR_ADD_ALPHA, OPCOLOR_BUMP_ENVIRONMENT_MAP, OPCOLOR_BUMP_ENVIRONMENT_MAP_LUMINANCE, 
        /// <summary>
        /// Each COORD_ family has nine members, suffixed 0 to 8.
        /// </summary>
        COORD_VERTEX, COORD_TEXTURE0, COORD_TEXTURE1, COORD_TEXTURE2, COORD_TEXTURE3, COORD_TEXTURE4, COORD_TEXTURE5, COORD_TEXTURE6, COORD_TEXTURE7, COORD_TEXTURE8, 
        COORD_CAMERA_SPACE_NORMAL_TEX0, COORD_CAMERA_SPACE_NORMAL_TEX1, COORD_CAMERA_SPACE_NORMAL_TEX2, COORD_CAMERA_SPACE_NORMAL_TEX3, COORD_CAMERA_SPACE_NORMAL_TEX4, COORD_CAMERA_SPACE_NORMAL_TEX5, COORD_CAMERA_SPACE_NORMAL_TEX6, COORD_CAMERA_SPACE_NORMAL_TEX7, COORD_CAMERA_SPACE_NORMAL_TEX8, 
        COORD_CAMERA_SPACE_REFL_VECTOR_TEX0, COORD_CAMERA_SPACE_REFL_VECTOR_TEX1, COORD_CAMERA_SPACE_REFL_VECTOR_TEX2, COORD_CAMERA_SPACE_REFL_VECTOR_TEX3, COORD_CAMERA_SPACE_REFL_VECTOR_TEX4, COORD_CAMERA_SPACE_REFL_VECTOR_TEX5, COORD_CAMERA_SPACE_REFL_VECTOR_TEX6, COORD_CAMERA_SPACE_REFL_VECTOR_TEX7, COORD_CAMERA_SPACE_REFL_VECTOR_TEX8, 
        COORD_CAMERA_SPACE_POSITION_TEX0, COORD_CAMERA_SPACE_POSITION_TEX1, COORD_CAMERA_SPACE_POSITION_TEX2, COORD_CAMERA_SPACE_POSITION_TEX3, COORD_CAMERA_SPACE_POSITION_TEX4, COORD_CAMERA_SPACE_POSITION_TEX5, COORD_CAMERA_SPACE_POSITION_TEX6, COORD_CAMERA_SPACE_POSITION_TEX7, COORD_CAMERA_SPACE_POSITION_TEX8, 
        COORD_SPHERE_MAPPING_TEX0, COORD_SPHERE_MAPPING_TEX1, COORD_SPHERE_MAPPING_TEX2, COORD_SPHERE_MAPPING_TEX3, COORD_SPHERE_MAPPING_TEX4, COORD_SPHERE_MAPPING_TEX5, COORD_SPHERE_MAPPING_TEX6, COORD_SPHERE_MAPPING_TEX7, COORD_SPHERE_MAPPING_TEX8, 
        TRANSFORM_NO, TRANSFORM_PROJECT_3, TRANSFORM_PROJECT_4, FILTERING_NO, FILTERING_LINEAR, FILTERING_POINT, 
        FILTERING_GAUSSIAN_QUAD, FILTERING_PYRAMIDAL_QUAD, FILTERING_ANISOTROPIC, ADDRESSING_WRAP, ADDRESSING_BORDER, ADDRESSING_CLAMP, 
        ADDRESSING_MIRROR, ADDRESSING_MIRROR_ONCE, FORMAT_UNKNOWN, FORMAT_RENDER_TARGET, FORMAT_R8G8B8, FORMAT_A8R8G8B8, FORMAT_X8R8G8B8, FORMAT_R5G6B5, FORMAT_X1R5G5B5, 
        FORMAT_A1R5G5B5, FORMAT_A4R4G4B4, FORMAT_R3G3B2, FORMAT_A8, FORMAT_A8R3G3B2, FORMAT_X4R4G4B4, FORMAT_A2B10G10R10, 
        FORMAT_A8B8G8R8, FORMAT_X8B8G8R8, FORMAT_G16R16, FORMAT_A2R10G10B10, FORMAT_A16B16G16R16, FORMAT_A8P8, FORMAT_P8, FORMAT_L8, 
        FORMAT_A8L8, FORMAT_A4L4, FORMAT_V8U8, FORMAT_L6V5U5, FORMAT_X8L8V8U8, FORMAT_Q8W8V8U8, FORMAT_V16U16, FORMAT_A2W10V10U10, FORMAT_D16Lockable, FORMAT_D32, FORMAT_D15S1, 
        FORMAT_D24S8, FORMAT_D24X8, FORMAT_D24X4S4, FORMAT_D16, FORMAT_L16, FORMAT_D32SingleLockable, FORMAT_D24SingleS8, FORMAT_VertexData, FORMAT_Q16W16V16U16, FORMAT_R16F, 
        FORMAT_G16R16F, FORMAT_A16B16G16R16F, FORMAT_R32F, FORMAT_G32R32F, FORMAT_A32B32G32R32F, FORMAT_CxV8U8, 
        FORMAT_Multi2Argb8, FORMAT_Dxt1, FORMAT_Dxt2, FORMAT_Yuy2, FORMAT_Dxt3, FORMAT_Dxt4, FORMAT_Dxt5, FORMAT_G8R8G8B8, FORMAT_R8G8B8G8, FORMAT_Uyvy }; 

    #endregion 

    #region Useful Structures
    /// <summary> 
    /// brume Translation Key 
    /// </summary> 
    public struct BrumeTranslationKey
    {
        /// <summary>
        /// A key is a bare pair of time and translation; the struct itself imposes no ordering or
        /// range on Time.
        /// </summary>
        public double Time;
        public BrumeVector Translation;
    }; 


    /// <summary> 
    /// Vertex structures 
    /// </summary> 
    public struct BrumeVertex_Pos : BrumeVertexFormat 
    { 
        /// <summary>
        /// BrumeVertexFormat must be an interface, since a struct can only implement interfaces.
        /// Struct fields are laid out sequentially by default, so the field order in each layout
        /// fixes its byte order.
        /// </summary>
        public BrumeVector Position; 
    } 

    public struct BrumeVertex_PosNorm : BrumeVertexFormat 
    { 
        public BrumeVector Position; 
        public BrumeVector Normal; 
    } 

    public struct BrumeVertex_PosNormDiffTex1 : BrumeVertexFormat 
    { 
        public BrumeVector Position; 
        public BrumeVector Normal; 
        public int Diffuse; 

        /// <summary>
        /// Single-pair layouts name their coordinates Tu and Tv with no index, while the two- to
        /// four-pair layouts number their pairs from 0.
        /// </summary>
        public float Tu; 
        public float Tv; 
    }; 

    /// <summary>
    /// Each DiffTexN layout places N texture coordinate pairs after the diffuse colour; this one
    /// carries pairs 0 and 1.
    /// </summary>
    public struct BrumeVertex_PosNormDiffTex2 : BrumeVertexFormat 
    { 
        public BrumeVector Position; 
        public BrumeVector Normal; 
        public int Diffuse; 

        public float Tu0; 
        public float Tv0; 
        public float Tu1; 
        public float Tv1; 
    }; 

    public struct BrumeVertex_PosNormDiffTex3 : BrumeVertexFormat 
    { 
        public BrumeVector Position; 
        public BrumeVector Normal; 
        public int Diffuse; 

        public float Tu0; 
        public float Tv0; 
        public float Tu1; 
        public float Tv1; 
        public float Tu2; 
        public float Tv2; 
    }; 

    public struct BrumeVertex_PosNormDiffTex4 : BrumeVertexFormat 
    { 
        public BrumeVector Position; 
        public BrumeVector Normal; 
        public int Diffuse; 

        public float Tu0; 
        public float Tv0; 
        public float Tu1; 
        public float Tv1; 
        public float Tu2; 
        public float Tv2; 
        public float Tu3; 
        public float Tv3; 
    }; 

    /// <summary>
    /// The PosNormTexN family repeats the PosNormDiffTexN layouts without the diffuse field, so the
    /// coordinate pairs follow the normal directly.
    /// </summary>
    public struct BrumeVertex_PosNormTex1 : BrumeVertexFormat 
    { 
        public BrumeVector Position; 
        public BrumeVector Normal; 

        public float Tu; 
        public float Tv; 
    }; 

    public struct BrumeVertex_PosNormTex2 : BrumeVertexFormat 
    { 
        public BrumeVector Position; 
        public BrumeVector Normal; 

        public float Tu0; 
        public float Tv0; 
        public float Tu1; 
        public float Tv1; 
    }; 

    public struct BrumeVertex_PosNormTex3 : BrumeVertexFormat 
    { 
        public BrumeVector Position; 
        public BrumeVector Normal; 

        public float Tu0; 
        public float Tv0; 
        public float Tu1; 
        public float Tv1; 
        public float Tu2; 
        public float Tv2; 
    }; 

    public struct BrumeVertex_PosNormTex4 : BrumeVertexFormat 
    { 
        public BrumeVector Position; 
        public BrumeVector Normal; 

        public float Tu0; 
        public float Tv0; 
        public float Tu1; 
        public float Tv1; 
        public float Tu2; 
        public float Tv2; 
        public float Tu3; 
        public float Tv3; 
    }; 

    /// <summary>
    /// Position and packed colour only, with no normal.
    /// </summary>
    public struct BrumeVertex_PosDiff : BrumeVertexFormat 
    { 
        public BrumeVector Position; 
        public int Diffuse; // COLORVALUE like ARGB 
    }; 

    /// <summary>
    /// The name spells Normal in full, unlike the Norm used by the other layouts; it carries
    /// position, normal and colour with no texture coordinates.
    /// </summary>
    public struct BrumeVertex_PosNormalDiff : BrumeVertexFormat 
    { 
        public BrumeVector Position; 
        public BrumeVector Normal; 
        public int Diffuse; // COLORVALUE like ARGB 
    }; 

    public struct BrumeVertex_PosNormTex1Tangent : BrumeVertexFormat 
    { 
        public BrumeVector Position; 
        public BrumeVector Normal; 

        public float Tu; 
        public float Tv; 

        /// <summary>
        /// The tangent comes last, so the leading fields match BrumeVertex_PosNormTex1 exactly and
        /// the tangent is the only addition.
        /// </summary>
        public BrumeVector Tangent; 
    }; 

    #endregion
}
