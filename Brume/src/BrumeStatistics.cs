/*
 * Holds face and vertex counts; Reset zeroes both, and CopyTo overwrites the destination's counts
 * with these without changing this instance.
 */
namespace Brume
{
    public class BrumeStatistics
    {
        public int                      nbrFaces;
        public int                      nbrVertices;

        public void Reset()
        {
            nbrFaces    = 0;
            nbrVertices = 0;
        }

        public void CopyTo(BrumeStatistics dest)
        {
            dest.nbrFaces    = this.nbrFaces;
            dest.nbrVertices = this.nbrVertices;
        }
    }
}
