/*
 * Builds a flat textured square at a given spot and grows it on each engine move until it passes
 * size 4, when it is taken out of the engine. The abstract Explosion base holds no state.
 * MagicalExplosion does all its work in its constructor and in the move handler it hooks.
 */
using Brume;

namespace RTSEngine.Entities.Explosions
{
    public abstract class Explosion
    {
        protected Explosion()
        {
        }
    }

    public class MagicalExplosion : Explosion
    {
        private BrumeSquareTextured _model;

        public MagicalExplosion(BrumeVector pLocation)
        {
            _model = new BrumeSquareTextured(RTSEngineForm.Engine, "d");

            _model.Mesh.Init();
            _model.Orient(new BrumeVector(0, -1, 0), new BrumeVector(0, 0, 1));
            _model.RenderStates.Texture[0] = RTSEngineForm.Engine.GetTexture("range.jpg");
            _model.RenderStates.AlphaBlending = BrumeRenderParams.ALPHABLENDING_INVERTSOURCE;
            _model.RenderStates.AlphaTesting = BrumeRenderParams.ALPHATESTING_GREATHEREQUAL;
            _model.RenderStates.UseOwnAmbientLight = true;
            _model.RenderStates.AmbientLight = System.Drawing.Color.LightBlue;

            _model.Pos = pLocation;
            // The square is lifted 0.1 and drawn without the depth buffer so the ground does not
            // cover it.
            _model.Pos.Y += 0.1f;
            _model.Size = 0.1f;
            _model.RenderStates.ZBuffered = false;

            _model.MoveEvent += new BrumeObjectMoveDelegate(_model_MoveEvent);
        }

        void _model_MoveEvent(BrumeObject obj, float fElapsedTime)
        {
            // It grows 0.02 per unit of elapsed time. From its start size of 0.1, passing 4 takes
            // 3.9 / 0.02 = 195 units.
            _model.Size += fElapsedTime * 0.02f;
            if (_model.Size > 4.0f)
            {
                RTSEngineForm.Engine.RemoveObject(_model);
                _model.Size = 0.0f;
            }
        }
    }
}
