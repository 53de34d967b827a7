/*
 * A generic tower configured with fixed numbers, a circular range, cannon bullet projectiles and a
 * mesh, the type names passed as strings.
 */
using RTSEngine.Entities.Static.Buildings.Towers;

namespace FunTD
{
    class TDCanonTower : GenericTower
    {
        public TDCanonTower(Brume.BrumeVector pLocation, int pOwnerId)
            : base(pLocation, pOwnerId, 2000, 5, 100, "RTSEngine.Entities.Static.Buildings.Towers.CircularRange",
               "RTSEngine.Entities.Projectiles.CanonBulletProjectile", "Basic Metal Tower.X", 0.014f, 1)
        { }
      
    }
}
