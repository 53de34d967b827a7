namespace Brume
{
    /// <summary>
    /// A simple delegate to call functions with one BrumeObject arg
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public delegate void BrumeObjectSimpleDelegate(BrumeObject obj);
}
