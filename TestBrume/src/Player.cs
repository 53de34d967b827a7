using System;
using Brume;

namespace TestBrume
{
    class Player
    {
        #region Attributs
        /// <summary>
        /// Bounds in world units: right and left limit Z, up and down limit X. Up is negative
        /// because forward is -X.
        /// </summary>
        private const int BORDER_RIGHT = 6;
        private const int BORDER_LEFT = -6;
        private const int BORDER_UP = -10;
        private const int BORDER_DOWN = 2;
        
        /// <summary>
        /// Pseudo du joueur
        /// </summary>
        private String _strPseudo;
        
        /// <summary>
        /// Référence vers l'univers
        /// </summary>
        private Brume.Brume _brume;

        /// <summary>
        /// Réacteur
        /// </summary>
        Effects.FireEffect _reactorEffect;

        /// <summary>
        /// Vaisseau
        /// </summary>
        BrumeLightedObject _shipObject;

        /// <summary>
        /// Cooldown de tir
        /// </summary>
        private float _fShootCoolDown = 800;

        /// <summary>
        /// Vitesse de déplacement
        /// </summary>
        private float _fMoveSpeed = 250;
        #endregion

        #region Propriétés
        public string Pseudo
        {
            get { return _strPseudo; }
            set { _strPseudo = value; }
        }
        #endregion

        #region Constructeurs
        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="pBrume"></param>
        /// <param name="pPseudo"></param>
        public Player(Brume.Brume pBrume, string pPseudo)
        {
            // Enregistrer le Brume
            this._brume = pBrume;

            // Creation de l'object 3d
            BrumeXMesh shipMesh = new BrumeXMesh(pBrume, "padmesh" + pPseudo, "pad.x", false);
            _shipObject = new BrumeLightedObject(pBrume, "pad" + pPseudo);
            _shipObject.Mesh = shipMesh;

            // Creation du moteur pour le vaisseau
            _reactorEffect = new Effects.FireEffect(pBrume, _shipObject, new BrumeVector(1.5f, 0, 0));
        }
        #endregion

        #region Méthodes

        /// <summary>
        /// Déplacer à droite
        /// </summary>
        public void MoveRight(float pElapsedTime)
        {
            // The bound is checked before the step, so the ship can pass the border by up to one
            // frame's step.
            if (_shipObject.Pos.Z < BORDER_RIGHT)
                _shipObject.Pos.Z += pElapsedTime / _fMoveSpeed;
        }

        /// <summary>
        /// Déplacer à gauche
        /// </summary>
        public void MoveLeft(float pElapsedTime)
        {
            if (_shipObject.Pos.Z > BORDER_LEFT)
                _shipObject.Pos.Z -= pElapsedTime / _fMoveSpeed;
        }

        /// <summary>
        /// Déplacer en avant
        /// </summary>
        /// <param name="pElapsedTime"></param>
        public void MoveUp(float pElapsedTime)
        {
            if (_shipObject.Pos.X > BORDER_UP)
                _shipObject.Pos.X -= pElapsedTime / _fMoveSpeed;
        }

        /// <summary>
        /// Déplacer en arrière
        /// </summary>
        /// <param name="pElapsedTime"></param>
        public void MoveDown(float pElapsedTime)
        {
            if (_shipObject.Pos.X < BORDER_DOWN)
                _shipObject.Pos.X += pElapsedTime / _fMoveSpeed;
        }

        public void Update(float pElapsedTime)
        {
            _reactorEffect.Update(pElapsedTime);
            // It keeps decreasing without a floor. Shoot only checks whether it has reached zero
            // or below, so the value going negative does no harm.
            _fShootCoolDown -= pElapsedTime;
        }

        /// <summary>
        /// Tirer
        /// </summary>
        public void Shoot()
        {
            // Si le cooldown n'est pas passé
            if (_fShootCoolDown > 0)
            {
                return;
            }
            else
            {
                _fShootCoolDown = 800;
            }

            // Creation du tir
            new TestBrume.BasicShoot(_brume, _shipObject.Pos);
            
        }
        #endregion

    }
}
