/*
 * A tree picks one of several meshes and is drawn with its own ambient light. A second object
 * draws its shadow. Before that object renders, the world transform is replaced by a matrix that
 * flattens the mesh along a fixed light direction and places it at the tree's X and Z. SetPosition
 * updates both the tree model and the translation row of that matrix. Remove takes out both
 * objects.
 */
using System;
using Brume;

namespace RTSEngine.Entities
{
    public class Tree : MapEntity
    {
        #region Static variables

        /// <summary>
        /// All trees share one generator, so trees created in a row get different meshes.
        /// </summary>
        private static Random random = new Random();

        #endregion

        private const float SIZE = 0.035f;

        private BrumeMatrix _shadowMatrix;
        private BrumeLightedObject _shadowObject;

        /// <summary>
        /// Next(1, 5) returns 1 to 4, which selects Tree1.x to Tree4.x.
        /// </summary>
        public Tree (Brume.Brume pBrume, PhysicMap pMapOwner, BrumeVector pLocation) : this(pBrume, pMapOwner, pLocation, random.Next(1, 5))
        {
        }

        public Tree (Brume.Brume pBrume, PhysicMap pMapOwner, BrumeVector pLocation, int pModelIndex) : base(pMapOwner, pLocation)
        {
            BrumeXMesh lMesh = EntitiesModelLoader.GetModel(pBrume, "Tree" + pModelIndex + ".x");
            _model = new BrumeLightedObject(pBrume, "ok");
            _model.RenderStates.Lighted = true;
            _model.RenderStates.UseOwnAmbientLight = true;
            _model.RenderStates.AmbientLight = System.Drawing.Color.LightSteelBlue;
            _model.Mesh = lMesh;
            _model.Size = SIZE;

            _model.Orient(new BrumeVector(0, 1, 0), new BrumeVector(0, 0, 1));

            _model.Pos = pLocation;
            // SetPosition lifts the model by the same 0.0175.
            _model.Pos.Y += 0.0175f;

            // The corners are divided by SIZE: 0.5 / 0.035 ≈ 14.29 and 4 / 0.035 ≈ 114.29.
            _model.AddBoundingBox(new BrumeBoundingBox(new BrumeVector(-0.5f, -0.5f, 0)/SIZE, new BrumeVector(0.5f, 0.5f, 4)/SIZE));

            BrumeXMesh lShadowMesh = EntitiesModelLoader.GetModel(pBrume, "TreeShadow.x");
            _shadowObject = new BrumeLightedObject(pBrume, "shadow");

            _shadowObject.Mesh = lShadowMesh;
            _shadowObject.Size = SIZE;
            _shadowObject.Orient(new BrumeVector(0, 1, 0), new BrumeVector(0, 0, 1));

            _shadowObject.Pos = pLocation;
            _shadowObject.Pos.Y += 0.0175f;
            _shadowObject.AddBoundingBox(new BrumeBoundingBox(new BrumeVector(-0.5f, -0.5f, 0)/SIZE, new BrumeVector(0.5f, 0.5f, 4)/SIZE));

            // All three vectors have Y = 0, which fixes the plane the shadow is flattened onto.
            var lPlane = new BrumePlane(new BrumeVector(0, 0, 0), new BrumeVector(0, 0, 1), new BrumeVector(1, 0, 0));
            var lLightPos = new BrumeVector4(-0.03f, 1, 0.03f, 0);
            lLightPos.Normalize();

            _shadowMatrix = BrumeMatrix.GetShadowMatrix(lPlane, lLightPos);
            _shadowMatrix.Scale(SIZE);
            // M41 to M43 are set after scaling, so the translation is not scaled. The shadow sits
            // at the tree's X, at height 0.001, and at Z + 0.01.
            _shadowMatrix.M41 = pLocation.X;
            _shadowMatrix.M42 = 0.001f;
            _shadowMatrix.M43 = pLocation.Z + 0.01f;

            // Every render of the shadow object first sets the graphics world matrix to
            // _shadowMatrix.
            _shadowObject.BeforeRenderEvent += _shadowObject_BeforeRenderEvent;
            _shadowObject.RenderStates.AlphaBlending = BrumeRenderParams.ALPHABLENDING_INVERTSOURCE;
            _shadowObject.AddBoundingBox(new BrumeBoundingBox(new BrumeVector(-0.5f, -0.5f, 0)/SIZE, new BrumeVector(0.5f, 0.5f, 4)/SIZE));
        }

        public override void SetPosition (BrumeVector pPosition)
        {
            _model.Pos = pPosition;
            _model.Pos.Y += 0.0175f;
            _shadowMatrix.M41 = pPosition.X;
            _shadowMatrix.M42 = 0.001f;
            // The same 0.01 Z offset as in the constructor.
            _shadowMatrix.M43 = pPosition.Z + 0.01f;
            base.SetPosition(pPosition);
        }

        private void _shadowObject_BeforeRenderEvent (BrumeObject obj)
        {
            _shadowObject.brume.GraphicApi.SetWorld(_shadowMatrix);
        }

        public override void Remove ()
        {
            // base.Remove removes the tree model and does the WorldEntity removal. The shadow
            // object is removed afterwards.
            base.Remove();
            _shadowObject.brume.RemoveObject(_shadowObject);
        }

        public override void Destroy ()
        {
        }
    }
}
