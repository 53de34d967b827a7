/*
 * Vertex data kinds as powers of two, so they combine with OR.
 */
namespace Brume 
{ 
    public enum BrumeVertexInfos 
    { 
        INDEX=0x00000001, 
        NORMAL=0x00000002, 
        TEXTURE_UV=0x00000004, 
        COLOR=0x00000008 
    } 
} 
