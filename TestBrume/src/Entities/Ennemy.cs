/*
 * Base enemy that registers itself with EnnemiesManager when it is built and exposes the position
 * of _model. Subclasses must assign _model in their constructor before X, Y, Z or Pos are read.
 */
using System.Collections.Generic;
using Brume;

namespace TestBrume.Entities
{
    class Ennemy
    {
        #region Attributs


        protected BrumeLightedObject _model;
        private Brume.Brume _brume;


        #endregion

        #region Constructeurs
        /// <summary>
        /// Constructeur
        /// </summary>
        public Ennemy(Brume.Brume pBrume)
        {
            _brume = pBrume;
            EnnemiesManager.AddEnnemies(this);
        }
        #endregion

        #region Methodes
        public float X
        {
            get { return _model.Pos.X; }
        }

        public float Y
        {
            get { return _model.Pos.Y; }
        }

        public float Z
        {
            get { return _model.Pos.Z; }
        }

        public BrumeVector Pos
        {
            get { return _model.Pos; }
        }
        /// <summary>
        /// Supprimer l'ennemi
        /// </summary>
        public virtual void Remove()
        {
            // The model leaves the scene at once, but the manager only queues the enemy; it drops
            // out of the enemy list at the manager's next Update.
            _brume.RemoveObject(_model);
            EnnemiesManager.Remove(this);
        }
        #endregion
    }
}
