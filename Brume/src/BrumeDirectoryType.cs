namespace Brume
{
    /// <summary>
    /// enumeration for queryng brumeEngine directorys
    /// </summary>
    public enum BrumeDirectoryType
    {
        /// <summary>
        /// Values count from 0 in order, MESHES 0 through DATA 4.
        /// </summary>
        MESHES = 0,
        TEXTURES,
        MUSICS,
        SOUNDS,
        DATA
    }
}
