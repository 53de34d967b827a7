/*
 * A small textured marker is built from model id 0 and a fixed texture, unlit and alpha-tested. It
 * is lifted 0.1 above the given position, given a bounding box and tilted along a fixed normal.
 * SetPosition keeps the same 0.1 lift when the marker moves.
 */
using System;
using Brume;

namespace RTSEngine.Entities
{
    public class RedThing : MapEntity
    {
        private const float SIZE = 0.2f;
        private const string TEXTURENAME = "strangered.png";

        public RedThing (Brume.Brume pBrume, PhysicMap pMapOwner, BrumeVector pPosition) : base(pMapOwner, pPosition)
        {
            _model = new BrumeLightedObject(pBrume, "niceFlower");
            BrumeSquareMeshTextured lMesh = MapTexturesAndModelsManager.GetModelFromId(0);
            _model = new BrumeLightedObject(pBrume, "niceFlower");
            _model.Mesh = lMesh;
            _model.RenderStates.Texture[0] = pBrume.GetTexture(TEXTURENAME);
            _model.RenderStates.Lighted = false;
            _model.RenderStates.AlphaTesting = BrumeRenderParams.ALPHATESTING_GREATHEREQUAL;
            // With greater-or-equal testing against 255, only texels at full alpha pass.
            _model.RenderStates.AlphaTestingValue = 255;

            _model.Pos = pPosition;
            _model.Pos.Y += 0.1f;

            _model.Size = SIZE;

            // Dividing by 0.5 doubles the corners, giving a box from (-0.4, -0.4, -0.4) to (0.4,
            // 0.4, 0.4).
            _model.AddBoundingBox(new BrumeBoundingBox(new BrumeVector(-0.2f, -0.2f, -0.2f)/0.5f, new BrumeVector(SIZE, SIZE, SIZE)/0.5f));

            // normal
            var lNormal = new BrumeVector(-1, -1, 1);

            // (-1, -1, 1) normalizes to about (-0.577, -0.577, 0.577). Crossing it with the X axis
            // gives an up vector perpendicular to it.
            lNormal.Normalize();

            // up
            _model.Orient(lNormal, BrumeVector.Cross(lNormal, new BrumeVector(1, 0, 0)));
        }

        public override void SetPosition (BrumeVector pPosition)
        {
            _model.Pos = pPosition;
            _model.Pos.Y += 0.1f;

            // The model is drawn 0.1 higher, but _Location keeps the unlifted position.
            base.SetPosition(pPosition);
        }
    }
}
