/*
 * Places one textured flower plane at a map position, raised 0.1, with a fixed slanted orientation
 * and a bounding box. SetPosition repeats the raise for the model only and passes the ground-level
 * position to the base entity.
 */
using System;

using Brume;

namespace RTSEngine.Entities
{
    public class NiceFlower : MapEntity
    {
        private const float SIZE = 0.2f;
        private const string TEXTURENAME = "niceflower.png";

        public NiceFlower(Brume.Brume pBrume, PhysicMap pMapOwner, BrumeVector pPosition)
            : base(pMapOwner, pPosition)
        {
            _model = new BrumeLightedObject(pBrume, "niceFlower");
            BrumeSquareMeshTextured planGrass = MapTexturesAndModelsManager.GetModelFromId(0);


            _model = new BrumeLightedObject(pBrume, "niceFlower");
            _model.Mesh = planGrass;
            _model.RenderStates.Texture[0] = pBrume.GetTexture(TEXTURENAME);
            _model.RenderStates.Lighted = false;
            _model.RenderStates.AlphaTesting = BrumeRenderParams.ALPHATESTING_GREATHEREQUAL;
            // An alpha test at 255 keeps only fully opaque texels.
            _model.RenderStates.AlphaTestingValue = 255;

            _model.Pos = pPosition;
            _model.Pos.Y += 0.1f;
            _model.Size = SIZE;
            _model.AddBoundingBox(new BrumeBoundingBox(new Brume.BrumeVector(-0.2f, -0.2f, -0.2f) / 0.5f,
                                                        new Brume.BrumeVector(SIZE, SIZE, SIZE) / 0.5f));

            // The facing is (-1,-1,1) normalised. The up vector is its cross product with the X
            // axis, which keeps the two perpendicular.
            BrumeVector vec = new BrumeVector(-1.0f, -1.0f, 1.0f);
            vec.Normalize();
            _model.Orient(vec, BrumeVector.Cross(vec, new BrumeVector(1.0f, 0.0f, 0.0f)));
        }

        public override void SetPosition(BrumeVector pPosition)
        {
            _model.Pos = pPosition;
            _model.Pos.Y += 0.1f;
            base.SetPosition(pPosition);
        }    
    }
}
