using Brume;

namespace TestBrume
{
    /// <summary>
    /// Builds six textured squares that make up a cube centred on the origin. Each face sits half
    /// the cube's size from the centre, facing outward along its axis.
    /// </summary>
    class Skybox
    {
        #region Constructor
        /// <summary>
        /// Constructeur
        /// </summary>
        public Skybox(Brume.Brume brume)
        {
            // With SIZE 400 each face sits 200 units from the origin. The camera's far distance of
            // 1000 keeps all of the cube inside the view range.
            const int SIZE = 400;

            BrumeSquareTextured texture = new BrumeSquareTextured(brume, "down");
            texture.RenderStates.Texture[0] = brume.GetTexture("faesky01d.jpg");
            texture.Size = SIZE;
            // The first vector is the normal that faces the camera, the second is the face's up.
            // Each texture has to match the direction it is placed on.
            texture.Orient(new BrumeVector(0, -1, 0), new BrumeVector(0, 0, -1));
            texture.Pos = new BrumeVector(0, -(SIZE / 2), 0);

            texture = new BrumeSquareTextured(brume, "face");
            texture.RenderStates.Texture[0] = brume.GetTexture("faesky01f.jpg");
            texture.Size = SIZE;
            texture.Orient(new BrumeVector(-1,0,0),new BrumeVector(0,1,0));
            texture.Pos = new BrumeVector(-(SIZE/2),0,0);

            texture = new BrumeSquareTextured(brume, "right");
            texture.RenderStates.Texture[0] = brume.GetTexture("faesky01l.jpg");
            texture.Size = SIZE;
            texture.Orient(new BrumeVector(0, 0, -1), new BrumeVector(0, 1, 0));
            texture.Pos = new BrumeVector(0,0, -(SIZE / 2));

            texture = new BrumeSquareTextured(brume, "left");
            texture.RenderStates.Texture[0] = brume.GetTexture("faesky01r.jpg");
            texture.Size = SIZE;
            texture.Orient(new BrumeVector(0, 0, +1), new BrumeVector(0, 1, 0));
            texture.Pos = new BrumeVector(0, 0, +(SIZE / 2));

            texture = new BrumeSquareTextured(brume, "back");
            texture.RenderStates.Texture[0] = brume.GetTexture("faesky01b.jpg");
            texture.Size = SIZE;
            texture.Orient(new BrumeVector(+1, 0, 0), new BrumeVector(0, 1, 0));
            texture.Pos = new BrumeVector((SIZE / 2), 0, 0);

            texture = new BrumeSquareTextured(brume, "top");
            texture.RenderStates.Texture[0] = brume.GetTexture("faesky01u.jpg");
            texture.Size = SIZE;
            texture.Orient(new BrumeVector(0,1, 0), new BrumeVector(-1, 0, 0));
            texture.Pos = new BrumeVector(0, (SIZE / 2), 0);
        }
        #endregion
    }
}
