/*
 * Places one textured flower plane at a map position, lifts it 0.1, tilts it to a fixed slant and
 * gives it a bounding box. The constructor and SetPosition apply the same lift to the model, while
 * the base entity keeps the unlifted position.
 */
using System;

using Brume;

namespace RTSEngine.Entities
{
    public class Flower : MapEntity
    {
        private const float SIZE = 0.2f;
        private const string TEXTURENAME = "gayflower.png";
         
        public override void SetPosition(BrumeVector pPosition)
        {
            this._model.Pos = pPosition;
            this._model.Pos.Y += 0.1f;
            base.SetPosition(pPosition);
        }

        public Flower(Brume.Brume pBrume, PhysicMap pMapOwner, BrumeVector pPosition)
            : base(pMapOwner, pPosition)
        {
            _model = new BrumeLightedObject(pBrume, "niceFlower");
            BrumeSquareMeshTextured planGrass = MapTexturesAndModelsManager.GetModelFromId(0);


            _model = new BrumeLightedObject(pBrume, "niceFlower");
            _model.Mesh = planGrass;
            _model.RenderStates.Texture[0] = pBrume.GetTexture(TEXTURENAME);
            _model.RenderStates.Lighted = false;
            _model.RenderStates.AlphaTesting = BrumeRenderParams.ALPHATESTING_GREATHEREQUAL;
            // Greater-or-equal testing against 255 draws only texels with full alpha.
            _model.RenderStates.AlphaTestingValue = 255;

            _model.Pos = pPosition;
            this._model.Pos.Y += 0.1f;
            _model.Size = SIZE;
            // Dividing by 0.5 doubles the corners, so the box runs from -0.4 to 0.4 on each axis.
            _model.AddBoundingBox(new BrumeBoundingBox(new Brume.BrumeVector(-0.2f, -0.2f, -0.2f) / 0.5f,
                                                        new Brume.BrumeVector(SIZE, SIZE, SIZE) / 0.5f));

            BrumeVector vec = new BrumeVector(-1.0f, -1.0f, 1.0f);
            vec.Normalize();
            _model.Orient(vec, BrumeVector.Cross(vec, new BrumeVector(1.0f, 0.0f, 0.0f)));
        }
    }
}
