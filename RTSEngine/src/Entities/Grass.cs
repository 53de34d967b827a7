/*
 * Builds a grass tuft from one textured plane plus two child planes that share its mesh and
 * texture. The children are turned to two different slants about the vertical axis, and the second
 * one is billboarded. The tuft is lifted 0.3 above the given position, both here and in
 * SetPosition, while the base entity keeps the unlifted point.
 */
using System;

using Brume;

namespace RTSEngine.Entities
{
    public class Grass : MapEntity
    {
        private const float SIZE = 0.6f;
        private const string TEXTURENAME = "gras_02.png";

        public Grass(Brume.Brume pBrume, PhysicMap pMapOwner, Brume.BrumeVector pPosition)
            :base(pMapOwner, pPosition)
        {
            _model = new BrumeLightedObject(pBrume, "grass");
            BrumeSquareMeshTextured planGrass = MapTexturesAndModelsManager.GetModelFromId(0);
            BrumeLightedObject[] grassPlanes = new BrumeLightedObject[2];

            _model = new BrumeLightedObject(pBrume, "grass");
            _model.Mesh = planGrass;
            _model.RenderStates.Texture[0] = pBrume.GetTexture(TEXTURENAME);
            _model.RenderStates.Lighted = false;
            _model.RenderStates.AlphaTesting = BrumeRenderParams.ALPHATESTING_GREATHEREQUAL;
            _model.RenderStates.AlphaTestingValue = 255;

            _model.Pos = pPosition;
            _model.Pos.Y += 0.3f;
            _model.Size = SIZE;
            // Both corners are divided by 0.5, giving a box from -0.4 to 0.4 on each axis.
            _model.AddBoundingBox(new BrumeBoundingBox(new Brume.BrumeVector(-0.2f, -0.2f, -0.2f) / 0.5f,
                                                    new Brume.BrumeVector(0.2f, 0.2f, 0.2f) /0.5f));

            grassPlanes[0] = new BrumeLightedObject(pBrume, "grass");
            grassPlanes[0].Mesh = planGrass;
            grassPlanes[0].RenderStates.Texture[0] = pBrume.GetTexture(TEXTURENAME);
            grassPlanes[0].RenderStates.Lighted = false;
            grassPlanes[0].RenderStates.AlphaTesting = BrumeRenderParams.ALPHATESTING_GREATHEREQUAL;
            grassPlanes[0].RenderStates.AlphaTestingValue = 255;
            grassPlanes[0].Size = SIZE;

            // The normals (1,0,2) and (-1,0,2) mirror each other across the Z axis, so the two
            // child planes cross symmetrically. Both use Y as their up vector.
            BrumeVector normalVector = new BrumeVector(1.0f, 0.0f, 2.0f);
            normalVector.Normalize();

            grassPlanes[0].Orient(normalVector, new BrumeVector(0.0f, 1.0f, 0.0f));
            // The planes are attached as children of _model, and no Pos is set on either of them.
            _model.AddChild(grassPlanes[0]);

            grassPlanes[1] = new BrumeLightedObject(pBrume, "grass");
            grassPlanes[1].Mesh = planGrass;
            grassPlanes[1].RenderStates.Texture[0] = pBrume.GetTexture(TEXTURENAME);
            grassPlanes[1].RenderStates.Lighted = false;
            grassPlanes[1].RenderStates.AlphaTesting = BrumeRenderParams.ALPHATESTING_GREATHEREQUAL;
            grassPlanes[1].RenderStates.AlphaTestingValue = 255;
            grassPlanes[1].Size = SIZE;
            grassPlanes[1].Billboarding = true;

            BrumeVector normalVector2 = new BrumeVector(-1.0f, 0.0f, 2.0f);
            normalVector2.Normalize();

            grassPlanes[1].Orient(normalVector2, new BrumeVector(0.0f, 1.0f, 0.0f));
            _model.AddChild(grassPlanes[1]);

        }

        /// <summary>
        /// This 0.3 lift must match the constructor's, or the tuft changes height when it is moved.
        /// </summary>
        public override void SetPosition(BrumeVector pPosition)
        {
            _model.Pos = pPosition;
            _model.Pos.Y += 0.3f;
            base.SetPosition(pPosition);
        }
    }


}
