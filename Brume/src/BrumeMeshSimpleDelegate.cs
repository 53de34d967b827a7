namespace Brume
{
    /// <summary>
    /// A simple delegate to call functions with mesh param
    /// </summary>
    /// <param name="mesh"></param>
    /// <returns></returns>
    public delegate void BrumeMeshSimpleDelegate(BrumeMesh mesh);
}
