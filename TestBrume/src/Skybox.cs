/*
 * Builds a skybox from six textured squares of side 400. Each face sits half the size out along
 * one axis and is turned with Orient so it faces the centre of the box. The same local variable is
 * reused for every face, and the class keeps no reference to any of them.
 */
using Brume;

namespace TestBrume
{
    class Skybox
    {
        #region Constructor
        /// <summary>
        /// Constructeur
        /// </summary>
        public Skybox(Brume.Brume brume)
        {
            // SIZE / 2 is integer division and gives 200, the distance from the origin to each
            // face.
            const int SIZE = 400;

            // The floor square lies 200 below the origin.
            BrumeSquareTextured square = new BrumeSquareTextured(brume, "down");
            square.RenderStates.Texture[0] = brume.GetTexture("faesky01d.jpg");
            square.Size = SIZE;
            square.Orient(new BrumeVector(0, -1, 0), new BrumeVector(0, 0, -1));
            square.Pos = new BrumeVector(0, -(SIZE / 2), 0);

            square = new BrumeSquareTextured(brume, "face");
            square.RenderStates.Texture[0] = brume.GetTexture("faesky01f.jpg");
            square.Size = SIZE;
            // The side faces pass +Y as their second vector, so their textures stay upright.
            square.Orient(new BrumeVector(-1,0,0),new BrumeVector(0,1,0));
            square.Pos = new BrumeVector(-(SIZE/2),0,0);

            square = new BrumeSquareTextured(brume, "right");
            square.RenderStates.Texture[0] = brume.GetTexture("faesky01l.jpg");
            square.Size = SIZE;
            square.Orient(new BrumeVector(0, 0, -1), new BrumeVector(0, 1, 0));
            square.Pos = new BrumeVector(0,0, -(SIZE / 2));

            square = new BrumeSquareTextured(brume, "left");
            square.RenderStates.Texture[0] = brume.GetTexture("faesky01r.jpg");
            square.Size = SIZE;
            square.Orient(new BrumeVector(0, 0, +1), new BrumeVector(0, 1, 0));
            square.Pos = new BrumeVector(0, 0, +(SIZE / 2));

            square = new BrumeSquareTextured(brume, "back");
            square.RenderStates.Texture[0] = brume.GetTexture("faesky01b.jpg");
            square.Size = SIZE;
            square.Orient(new BrumeVector(+1, 0, 0), new BrumeVector(0, 1, 0));
            square.Pos = new BrumeVector((SIZE / 2), 0, 0);

            square = new BrumeSquareTextured(brume, "top");
            square.RenderStates.Texture[0] = brume.GetTexture("faesky01u.jpg");
            square.Size = SIZE;
            // The top face passes -X as its second vector, because its first vector is already +Y.
            square.Orient(new BrumeVector(0,1, 0), new BrumeVector(-1, 0, 0));
            square.Pos = new BrumeVector(0, (SIZE / 2), 0);
        }
        #endregion
    }
}
