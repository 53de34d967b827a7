using System;
using System.Collections.Generic;
using Brume;

namespace TestBrume
{
    /// <summary>
    /// Classe qui représente un projectile
    /// </summary>
    abstract class Shoot : BrumeObject
    {
        #region Attributs
        /// <summary>
        /// Référence vers le monde 3d
        /// </summary>
        private Brume.Brume _brume;
        #endregion

        #region Constructeurs
        /// <summary>
        /// Constructeur
        /// </summary>
        public Shoot(Brume.Brume pBrume, String pName): base(pBrume,pName)
        {
            // The constructor registers the shot with ShootsManager, so creating a shot is enough
            // for it to be updated and checked for hits.
            _brume = pBrume;
            ShootsManager.AddShoot(this);
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Supprimer le shoot
        /// </summary>
        public virtual void Remove()
        {
            // It leaves the scene at once, but it stays in the manager's list until the end of
            // ShootsManager.Update.
            _brume.RemoveObject(this);
            ShootsManager.Remove(this);
        }
        #endregion
    }  
}
