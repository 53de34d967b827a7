/*
 * Each fire particle wraps one scene object: an unlit, alpha-blended square that uses the
 * preloaded "fire" mesh and the fire.bmp texture. Update moves that object in a straight line and
 * counts its remaining life down. Both constructors go through Initialize, so the object always
 * exists before any property is read. Update never removes or resets a particle; FireEffect
 * watches LifeTime, and once it drops below zero it gives the particle a new Pos, Direction and
 * LifeTime.
 */
using Brume;

namespace TestBrume.Effects
{
    /// <summary>
    /// Particule de feu
    /// </summary>
    class FireParticle
    {
        #region Attributs
        /// <summary>
        /// Temps qui reste avant disparition
        /// </summary>
        private float _fLifeTime;
        /// <summary>
        /// Direction
        /// </summary>
        private BrumeVector _vDirection;
        /// <summary>
        /// Objet
        /// </summary>
        private BrumeObject _object;
        /// <summary>
        /// Vitesse de déplacement
        /// </summary>
        private float _fMoveSpeed = 500;
        /// <summary>
        /// Univers
        /// </summary>
        private Brume.Brume _brume;
        #endregion

        #region Propriétés
        /// <summary>
        /// Durée de vie de la particule
        /// </summary>
        public float LifeTime
        {
            get { return _fLifeTime; }
            set { _fLifeTime = value; }
        }

        /// <summary>
        /// Direction de la particule
        /// </summary>
        public BrumeVector Direction
        {
            get { return _vDirection; }
            set { _vDirection = value; }
        }

        /// <summary>
        /// Position de la particule
        /// </summary>
        public BrumeVector Pos
        {
            // The getter and setter work directly on the wrapped object's position, so the
            // particle holds no separate position copy.
            get { return _object.Pos; }
            set { _object.Pos = value; }
        }
#endregion

        #region Constructeurs
        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="pBrume"></param>
        public FireParticle(Brume.Brume pBrume)
        {
            Initialize(pBrume);
        }

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="pBrume"></param>
        public FireParticle(Brume.Brume pBrume, BrumeVector pLocation, BrumeVector pDirection, float pLifeTime)
        {
            Initialize(pBrume);

            _object.Pos = pLocation;
            _vDirection = pDirection;
            _fLifeTime = pLifeTime;
        }
        #endregion

        #region Méthodes
        /// <summary>
        /// The "fire" mesh must already be registered in MeshLoader, which Program.GameInit does
        /// first; otherwise the dictionary lookup throws.
        /// </summary>
        private void Initialize(Brume.Brume pBrume)
        {
            _brume = pBrume;

            _object = new BrumeObject(pBrume, "particle");
            _object.Mesh = MeshLoader.GetPreloadedMesh("fire");
            _object.RenderStates.Texture[0] = pBrume.GetTexture("fire.bmp");
            _object.RenderStates.Lighted = false;
            _object.RenderStates.AlphaBlending = BrumeRenderParams.ALPHABLENDING_TEXTUREALPHA;
            _object.RenderStates.Culling = BrumeRenderParams.CULLING_NO;
            _object.Size = 0.2f;
            _object.Orient(new BrumeVector(0, -1, 0), new BrumeVector(0, 0, -1));
        }

        public void Update(float pElapsedTime)
        {
            // The step is direction times elapsed time divided by _fMoveSpeed. For example, a unit
            // direction along X with an elapsed time of 16 and a speed of 500 moves the particle
            // 0.032 along X.
            _object.Pos.X += _vDirection.X * pElapsedTime / _fMoveSpeed;
            _object.Pos.Y += _vDirection.Y * pElapsedTime / _fMoveSpeed;
            _object.Pos.Z += _vDirection.Z * pElapsedTime / _fMoveSpeed;
            // LifeTime can go below zero here; the caller checks only its sign to decide when to
            // respawn the particle.
            _fLifeTime -= pElapsedTime;
        }

        public void Remove()
        {
            // Only the scene object is taken out of the scene, and LifeTime keeps its value.
            _brume.RemoveObject(_object);
        }
        #endregion
    }
}
