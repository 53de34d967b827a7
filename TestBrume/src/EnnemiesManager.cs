using System.Collections.Generic;
using Brume;

namespace TestBrume
{
    /// <summary>
    /// Keeps the live enemies. Removal is deferred so that ShootsManager can queue enemies while it
    /// is looping over this list.
    /// </summary>
    class EnnemiesManager
    {
        #region Singleton
        private static EnnemiesManager singleton;

        public static EnnemiesManager GetInstance()
        {
            if (singleton == null)
            {
                singleton = new EnnemiesManager();
            }
            return singleton;
        }
        #endregion

        #region Attributs
        /// <summary>
        /// Ennemis devant être supprimés
        /// </summary>
        private List<Entities.Ennemy> _lstEnnemiesToRemove = new List<Entities.Ennemy>();

        /// <summary>
        /// Liste des ennemis dans le monde
        /// </summary>
        private List<Entities.Ennemy> _lstEnnemies = new List<Entities.Ennemy>();
        #endregion
        #region Proprietes
        /// <summary>
        /// Récupérer la liste des ennemis en cours
        /// </summary>
        public static List<Entities.Ennemy> Ennemies
        {
            // It returns the live list itself, not a copy. Callers must not add to it or remove
            // from it while looping over it.
            get { return GetInstance()._lstEnnemies; }
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Ajouter un ennemi
        /// </summary>
        /// <param name="pEnnemy"></param>
        public static void AddEnnemies(Entities.Ennemy pEnnemy)
        {
            GetInstance()._lstEnnemies.Add(pEnnemy);
        }
        /// <summary>
        /// Mettre à jour la liste des ennemis
        /// </summary>
        /// <param name="pBrume"></param>
        /// <param name="pElapsedTime"></param>
        public static void Update(Brume.Brume pBrume, float pElapsedTime)
        {
            // Suppression des ennemis devant être supprimés
            foreach (Entities.Ennemy ennemy in GetInstance()._lstEnnemiesToRemove)
            {
                GetInstance()._lstEnnemies.Remove(ennemy);
            }

            GetInstance()._lstEnnemiesToRemove.Clear();
        }

        public static void Remove(Entities.Ennemy pEnnemy)
        {
            // Queuing the same enemy twice does no harm: the second List.Remove finds nothing.
            GetInstance()._lstEnnemiesToRemove.Add(pEnnemy);
        }
        #endregion
    }
}
