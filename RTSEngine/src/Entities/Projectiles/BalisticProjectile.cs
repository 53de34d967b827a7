/*
 * On a hit, a MagicalExplosion is spawned at the projectile object's position, and then the base
 * Projectile hit handling runs.
 */
using Brume;
using RTSEngine.Entities.Explosions;

namespace RTSEngine.Entities.Projectiles
{
    public class BalisticProjectile : Projectile
    {
        public BalisticProjectile (BrumeVector pLocation, WorldEntity pTarget, int pDamage) : base(pTarget, pDamage)
        {
        }

        protected override void Hit (WorldEntity pTarget)
        {
            new MagicalExplosion(_object.Pos);
            base.Hit(pTarget);
        }
    }
}
