using System.Collections.Generic;

namespace Brume
{
    /// <summary>
    /// Simple interface to renderer dispatcher
    /// </summary>
    public interface BrumeRenderer
    {
        /// <summary>
        /// renders some object list
        /// </summary>
        /// <param name="list"></param>
        void Render(List<BrumeObject> list);
    }
}
