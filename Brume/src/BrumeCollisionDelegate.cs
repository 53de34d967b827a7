using System.Collections.Generic;

namespace Brume
{
    /// <summary>
    /// This is what a function must look like to be registered with an
    /// object's OnCollision delegate
    /// </summary>
    public delegate void BrumeCollisionDelegate(BrumeObject obj, BrumeCollisionShape otherShape, List<BrumeCollisionContact> contacts);
}
