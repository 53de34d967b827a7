namespace Brume
{
    /// <summary>
    /// Vertices a bone moves: verticesIds[n] gets weights[n], for nbrVertices vertices.
    /// </summary>
    public class BoneInfo
    {
        public int          id;
        public int          nbrVertices;
        public int[]        verticesIds;
        public float[]      weights;
    }
}
