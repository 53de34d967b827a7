/*
 * Sorts an IList, with the algorithm left to each implementation.
 */
using System.Collections; 

namespace Brume 
{ 
    public interface ISorter 
    { 
        void Sort(IList list); 
    } 
} 
