namespace Brume
{
    /// <summary>
    /// One entry of a BrumeVertexDeclaration: which stream, what kind of data, and the usage
    /// index (the texture coordinate set for TexCoords).
    /// </summary>
    public class BrumeVertexElement
    {
        public int                      Stream;
        public BrumeVertexElementType   Type;
        public int                      Index;

        public BrumeVertexElement(int stream, BrumeVertexElementType type, int index)
        {
            this.Stream = stream;
            this.Type = type;
            this.Index = index;
        }
    }
}
