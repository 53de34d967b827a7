/*
 * Geometry flag bits, one per value; Geometry.flags bits 0x4, 0x8 and 0x10 announce texture
 * coordinates, colours and normals.
 */
namespace Brume 
{ 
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
} 
