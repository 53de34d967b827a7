using System;
using System.Collections.Generic;
using Brume;

namespace TestBrume.Effects
{
    /// <summary>
    /// Keeps a fixed pool of 60 particles tied to an object. A particle that expires is respawned
    /// instead of being freed.
    /// </summary>
    class FireEffect
    {
        #region Attributs
        /// <summary>
        /// Position des particules par rapport a object
        /// </summary>
        BrumeVector _vOffset;
        /// <summary>
        /// Object associé
        /// </summary>
        BrumeObject _boundObject;
        /// <summary>
        /// Durée max
        /// </summary>
        float _fMaxLifeTime = 600;
        /// <summary>
        /// Nombre de particules
        /// </summary>
        private FireParticle[] _particles = new FireParticle[60];
        /// <summary>
        /// Generateur de chiffres aleatoires
        /// </summary>
        private Random _random = new Random();
        /// <summary>
        /// Reference vers le Brume
        /// </summary>
        private Brume.Brume _brume;
        #endregion

        #region Propriétés
        /// <summary>
        /// Vecteur Offset en entrée
        /// </summary>
        public BrumeVector Offset
        {
            get { return _vOffset; }
            set { _vOffset = value; }
        }

        /// <summary>
        /// Longueur de vie en entrée
        /// </summary>
        public float MaxLifeTime
        {
            get { return _fMaxLifeTime; }
            set { _fMaxLifeTime = value; }
        }
        #endregion

        #region Constructeurs
        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="pBrume">Référence vers le brume</param>
        /// <param name="pObject">Object de reference</param>
        /// <param name="pOffset">Point de spawn des particules</param>
        public FireEffect(Brume.Brume pBrume, BrumeObject pObject, BrumeVector pOffset)
        {
            _brume = pBrume;

            _vOffset = pOffset;
            _boundObject = pObject;

            // Initialisation des particules
            InitParticles();
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Mise a jour des particules
        /// </summary>
        /// <param name="fElapsedTime"></param>
        public void Update(float fElapsedTime)
        {
            // Every particle is assumed to be non-null here, which holds because InitParticles
            // fills the whole array in the constructor.
            foreach (FireParticle p in _particles)
            {
                p.Update(fElapsedTime);

                // Si la particule doit changer de direction
                if (p.LifeTime < 0)
                    InitParticle(p);

            }
        }

        /// <summary>
        /// Enlever les particules de la scene
        /// </summary>
        public void Remove()
        {
            foreach (FireParticle p in _particles)
            {
                p.Remove();
            }
        }

        /// <summary>
        /// Initialisation des particules
        /// </summary>
        private void InitParticles()
        {
            for (int i = 0; i < _particles.Length; i++)
            {
                // X spread is [-0.5, -0.17), which leans toward -X. Z spread is [-0.12, 0.13),
                // roughly centred on zero.
                float random_x = (float)_random.NextDouble() / 3 - (float)0.5;
                float random_z = (float)_random.NextDouble() / 4 - (float)0.12;
                // Starting lifetimes are random in [0, 600), so the particles do not all expire in
                // the same frame.
                float random_life = (float)_random.NextDouble() * _fMaxLifeTime;

                BrumeVector location = new BrumeVector();
                location.X = _boundObject.Pos.X + _vOffset.X + random_x;
                location.Y = _boundObject.Pos.Y + _vOffset.Y;
                location.Z = _boundObject.Pos.Z + _vOffset.Z + random_z;

                // It points at a point 1 unit toward +X from the emitter, so the particles flow
                // toward +X as a trail. For example, with an offset of x=-0.3 the direction is
                // (1.3, 0, -z) normalised.
                BrumeVector direction = _boundObject.Pos + _vOffset + new BrumeVector(1, 0, 0) - location;
                direction.Normalize();

                _particles[i] = new FireParticle(_brume, location, direction, random_life);
            }
        }

        /// <summary>
        /// Initialiser une particule
        /// </summary>
        /// <param name="particle">Particule</param>
        private void InitParticle(FireParticle particle)
        {
            float random_x = (float)_random.NextDouble() / 3 - (float)0.5;
            float random_z = (float)_random.NextDouble() / 4 - (float)0.12;

            BrumeVector location = new BrumeVector();
            location.X = _boundObject.Pos.X + _vOffset.X + random_x;
            location.Y = _boundObject.Pos.Y + _vOffset.Y;
            location.Z = _boundObject.Pos.Z + _vOffset.Z + random_z;

            // Deplacer la particule
            BrumeVector direction = _boundObject.Pos + _vOffset + new BrumeVector(1, 0, 0) - location;
            direction.Normalize();
            particle.Direction = direction;
            particle.Pos = location;
            // Each respawn draws a new random lifetime so the flame keeps looking irregular.
            particle.LifeTime = (float)_random.NextDouble() * _fMaxLifeTime;
        }
        #endregion
    }
}
