/*
 * Moves a projectile straight at its target on each update. On impact it damages every non-map
 * entity within a circle on the ground plane, then hands over to the base Hit.
 */
using System;

using Brume;

using RTSEngine.GameLogic;
using RTSEngine.Entities.Moveable;
using RTSEngine.Entities.Moveable.MoveableEntities;
using RTSEngine.Entities.Projectiles;

namespace RTSEngine.Entities.Projectiles
{
    /// <summary>
    /// Projectile qui a une zone d'attaque
    /// </summary>
    public class SplashProjectile : Projectile
    {
        private float _RangeSplash = 0.0f;
        private int _iSplashDamage;

        public float RangeSplash { get { return _RangeSplash; } set { _RangeSplash = value; } }
        public int SplashDamage { get { return _iSplashDamage; } set { _iSplashDamage = value; } }

        public SplashProjectile(BrumeVector pLocation, WorldEntity pTarget, int pDamage, float pRangeOfSplash, int pSplashDamage)
            : base(pTarget, pDamage)
        {
            _object = new BrumeObject(RTSEngine.RTSEngineForm.Engine, "splash");
            _object.Pos = pLocation;

            _RangeSplash = pRangeOfSplash;
            _iSplashDamage = pSplashDamage;
        }

        public override void Update(float pElapsedTime, GameMap pGameMap)
        {
            BrumeVector newDir = Target.Location - _object.Pos;
            newDir.Normalize();

            // Speed is 0.01 per unit of elapsed time along the normalised heading, so an elapsed
            // time of 16 moves it 0.16.
            _object.Pos += newDir * pElapsedTime * 0.01f;

            base.Update(pElapsedTime, pGameMap);
        }

        protected override void Hit(WorldEntity pTarger)
        {
            foreach (WorldEntity entity in RTSEngineForm.Engine.WorldEntitiesManager.WorldEntities)
            {
                if (entity is MapEntity)
                    continue;

                // This is the squared distance in X and Z only, compared with the squared range so
                // no square root is needed. With range 2 and offsets of 1 and 1.5, the sum is
                // 3.25, which is below 4, so the entity is hit. With range 0 nothing is hit.
                float result = (_object.Pos.X - entity.Location.X) * (_object.Pos.X - entity.Location.X)
                                + (_object.Pos.Z - entity.Location.Z) * (_object.Pos.Z - entity.Location.Z);

                if (result < _RangeSplash * _RangeSplash)
                {
                    entity.Hit(_iSplashDamage);
                }
            }
            base.Hit(pTarger);
        }
    }
}
