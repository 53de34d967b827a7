namespace Brume
{
    /// <summary>
    /// This is what a function must look like to be registered with an
    /// object's OnPhysicsMove delegate
    /// </summary>
    public delegate void BrumeObjectMoveDelegate(BrumeObject obj, float fElapsedTime);
}
