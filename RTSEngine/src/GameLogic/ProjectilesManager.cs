/*
 * Keeps the live projectile list and holds back every add and remove until the end of Update. This
 * way, calls made during the update loop do not change the list being enumerated.
 */
using System.Collections.Generic;

using RTSEngine.Entities.Projectiles;

namespace RTSEngine.GameLogic
{
    public class ProjectilesManager
    {
        private List<Projectile> _lstProjectiles = new List<Projectile>();

        public List<Projectile> Projectiles { get { return _lstProjectiles; } }

        private List<Projectile> _lstObjectToAdd = new List<Projectile>();
        private List<Projectile> _lstObjectToRemove = new List<Projectile>();

        public void Add(Projectile pProjectile)
        {
            _lstObjectToAdd.Add(pProjectile);
        }

        public void Remove(Projectile pProjectile)
        {
            _lstObjectToRemove.Add(pProjectile);
        }

        public void Update(float pElapsedTime, GameMap pGameMap)
        {
            // A projectile added during this loop is first updated on the next frame. One added
            // and removed in the same frame ends up absent, because adds are applied before
            // removes.
            foreach (Projectile pProjectile in _lstProjectiles)
            {
                pProjectile.Update(pElapsedTime, pGameMap);
            }

            //On ajoute les objets
            _lstProjectiles.AddRange(this._lstObjectToAdd);

            //On supprime les objets
            foreach (Projectile pProjectile in _lstObjectToRemove)
            {
                _lstProjectiles.Remove(pProjectile);
            }

            _lstObjectToAdd.Clear();
            _lstObjectToRemove.Clear();
        }
    }
}
