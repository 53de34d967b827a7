using Brume;

using System.Windows.Forms;

namespace TestBrume
{
	/// <summary>
	/// Fenêtre principale du jeu.
	/// </summary>
	class Program : Brume.Brume
	{
        private Player _player;

        #region Constructeur
        /// <summary>
		/// Constructeur
		/// </summary>
		public Program()
		{
            this.Text = "ShootInfo";
            this.InitStates.Resolution = BrumeInitParams.RESOLUTION_800x600;

            // Asset folders have to be registered before GameInit loads pad.x, mothership.x and
            // the textures by file name.
            BrumeFileManager.AddDirForAll("Data/Internal");
            BrumeFileManager.AddDirForAll("Data/Meshes");
		}
        #endregion

        #region Méthodes

        /// <summary>
        /// Initialisation
        /// </summary>
        protected override void GameInit()
        {
            // Création du mesh du fire
            BrumeSquareMeshTextured mesh = new BrumeSquareMeshTextured(this, "fire", 0, 0);
            // Initialiser le chargeur de mesh avec le mesh du fire
            MeshLoader.GetInstance().Initialize(mesh);

            // Creation du mesh ennemi
            BrumeXMesh meshEnnemi = new BrumeXMesh(this, "UFO", "mothership.x", false);
            // Et on l'initialise dans le loader
            MeshLoader.GetInstance().Initialize(meshEnnemi);

            // Ajouter la camera
            SpaceCamera camera = new SpaceCamera(this, "camera");
            this.SetActiveCamera(camera);

            // Changer la couleur du background
            this.BufferClearColor = System.Drawing.Color.Black;

            // Skybox
            new Skybox(this);

            // Mettre le joueur
            _player = new Player(this, "Pilot");

            // Ennemies
            new OVNI(this, new BrumeVector(-50,0,0));
            new OVNI(this, new BrumeVector(-40,0,7));
            new OVNI(this, new BrumeVector(-50, 0, -7));
        }

        /// <summary>
        /// Deplacement
        /// </summary>
        /// <param name="fElapsedTime"></param>
        protected override void MoveScene(float fElapsedTime)
        {
            // Flèche Droite
            if (BrumeKeyboard.IsPressed(BrumeKey.Right))
            {
                // Left and right are exclusive (else if), as are up and down, but one key from
                // each pair can be held at the same time, which moves the ship diagonally.
                _player.MoveRight(fElapsedTime);
            }

            // Flèche Gauche
            else if (BrumeKeyboard.IsPressed(BrumeKey.Left))
            {
                _player.MoveLeft(fElapsedTime);
            }

            // Flèche Bas
            if (BrumeKeyboard.IsPressed(BrumeKey.Down))
            {
                _player.MoveDown(fElapsedTime);
            }
            // Flèche Haut
            else if (BrumeKeyboard.IsPressed(BrumeKey.Up))
            {
                _player.MoveUp(fElapsedTime);
            }

            // Barre d'espace
            if (BrumeKeyboard.IsPressed(BrumeKey.Space))
            {
                _player.Shoot();
            }

            // Mise à jour du joueur et de ses projectiles
            _player.Update(fElapsedTime);
            // Shots have to be processed before EnnemiesManager.Update so that enemies hit this
            // frame are purged in the same frame.
            ShootsManager.Update(this, fElapsedTime);

            // Mise à jour des ennemies
            EnnemiesManager.Update(this, fElapsedTime);

            // The base call runs each object's MoveEvent, which moves the shots, particles and
            // OVNIs after the collision checks above.
            base.MoveScene(fElapsedTime);
        }

        protected override void AfterRendering()
        {
            base.AfterRendering();

            if (BrumeKeyboard.IsPressed(BrumeKey.Escape))
            {
                this.Close();
            }
        }

        /// <summary>
        /// Le point d'entrée principal de l'application.
        /// </summary>
        public static void Main()
        {
            using (Program game = new Program())
            {
                game.Play();
            }
        }
        #endregion
    }
}
