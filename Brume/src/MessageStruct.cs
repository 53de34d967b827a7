/*
 * A string paired with an x and y float position.
 */
namespace Brume 
{ 
    public struct MessageStruct { 
        public float x; 
        public float y; 
        public string msg; 
    } 
} 
