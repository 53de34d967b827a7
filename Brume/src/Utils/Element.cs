namespace Brume.Utils
{
    /// <summary>
    /// Drawing element of a control (see ElementHolder), found by control type and element
    /// index.
    /// </summary>
    public class Element
    {
    }
}
