/*
 * Binds a frame index to a geometry index, as an atomic does.
 */
namespace Brume 
{ 
    public struct DffMeshAtomic 
    { 
        public int frame; 
        public int geometry;  
    }; 
} 
