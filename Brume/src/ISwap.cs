/*
 * Exchanges or assigns IList elements by their index.
 */
using System.Collections; 

namespace Brume 
{ 
    public interface ISwap 
    { 
        void Swap(IList array, int left, int right); 
        void Set(IList array, int left, int right); 
        void Set(IList array, int left, object obj); 
    } 
} 
