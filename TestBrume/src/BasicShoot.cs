using System.Collections.Generic;
using Brume;

namespace TestBrume
{
    /// <summary>
    /// Projectile de base avec une traînée de feu
    /// </summary>
    class BasicShoot : Shoot
    {
        #region Attributs
        /// <summary>
        /// Effet de feu du projectile
        /// </summary>
        private Effects.FireEffect _effect;
        #endregion

        #region Constructeurs
        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="pBrume"></param>
        /// <param name="pPosition"></param>
        public BasicShoot(Brume.Brume pBrume, BrumeVector pPosition) : base(pBrume, "BasicShoot")
        {
            // The shot gets the same vector instance as the ship's Pos, so moving the shot moves
            // that vector.
            Pos = pPosition;
            _effect = new Effects.FireEffect(pBrume, this, new BrumeVector());
            MoveEvent += new BrumeObjectMoveDelegate(BasicShoot_MoveEvent);
        }
        #endregion

        #region Methodes
        void BasicShoot_MoveEvent(BrumeObject obj, float fElapsedTime)
        {
            // It moves toward -X at 1 unit per 100 ms of elapsed time. ShootsManager drops the
            // shot once X goes below -60.
            Pos.X -= fElapsedTime / 100;
            _effect.Update(fElapsedTime);
        }

        /// <summary>
        /// Supprimer le shoot et son effet
        /// </summary>
        public override void Remove()
        {
            // The trail's particles are separate scene objects, so they have to be removed here or
            // they stay behind after the shot is gone.
            _effect.Remove();
            base.Remove();
        }
        #endregion
    }
}
