using System.Collections.Generic;
using Brume;

namespace TestBrume
{
    /// <summary>
    /// Keeps every live shot and removes them in batches, so that a shot can be marked removed
    /// while the list is being looped over.
    /// </summary>
    class ShootsManager
    {
        #region Singleton
        private static ShootsManager singleton;

        public static ShootsManager GetInstance()
        {
            if (ShootsManager.singleton == null)
            {
                ShootsManager.singleton = new ShootsManager();
            }
            return ShootsManager.singleton;
        }
        #endregion

        #region Constructor
        public ShootsManager()
        {
        }
        #endregion
        
        #region Methodes
        public static void AddShoot(Shoot pShoot)
        {
            GetInstance()._lstShoots.Add(pShoot);
        }

        public static void Update(Brume.Brume pBrume, float pElapsedTime)
        {
            // Removing from _lstShoots here would break the foreach, so Shoot.Remove only queues
            // the shot and the purge below does the real removal.
            foreach (Shoot shoot in GetInstance()._lstShoots)
            {
                // Shoot en dehors de la map, on le supprime
                if (shoot.Pos.X < -60)
                {
                    shoot.Remove();
                }

                // On verifie les collisions avec ennemis
                foreach (Entities.Ennemy ennemy in EnnemiesManager.Ennemies)
                {
                        // Squared distance in the X/Z plane, so no square root is needed; under 4
                        // means closer than 2 units. Height (Y) is ignored.
                        if ((ennemy.X - shoot.Pos.X) * (ennemy.X - shoot.Pos.X) +
                            (ennemy.Z - shoot.Pos.Z) * (ennemy.Z - shoot.Pos.Z) < 4)
                        {
                            // A shot can hit more than one enemy in the same frame, and it can be
                            // queued twice; List.Remove on a second copy simply finds nothing.
                            shoot.Remove();
                            ennemy.Remove();
                        }
                }


            }

            // Suppression des shoots devant être supprimés
            foreach (Shoot shoot in GetInstance()._lstShootsToRemove)
            {
                GetInstance()._lstShoots.Remove(shoot);
            }
            GetInstance()._lstShootsToRemove.Clear();

        }
        #endregion

        #region Proprietes
        /// <summary>
        /// Liste des shoots devant être delete
        /// </summary>
        private List<Shoot> _lstShootsToRemove = new List<Shoot>();

        /// <summary>
        /// Liste des shoots inclus dans la scene
        /// </summary>
        private List<Shoot> _lstShoots = new List<Shoot>();

        /// <summary>
        /// Enlever un shoot de la liste
        /// </summary>
        /// <param name="pShoot"></param>
        public static void Remove(Shoot pShoot)
        {
            GetInstance()._lstShootsToRemove.Add(pShoot);
        }
#endregion
    }
}
