/*
 * An enemy ship driven by its model's move event. It drifts along positive X, swings in Z around
 * its starting Z and turns about the vertical axis.
 */
using System;
using Brume;

namespace TestBrume
{
    class OVNI : Entities.Ennemy
    {

        #region Attributs
        /// <summary>
        /// Variables de calcul de la position
        /// </summary>
        private float _fInitialZ;
        private float _fSinus;
        private float _fRotation;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructeur
        /// </summary>
        public OVNI(Brume.Brume pBrume, BrumeVector pPosition): base(pBrume)
        {
            _model = new BrumeLightedObject(pBrume, "UFOObject");
            _model.Mesh = MeshLoader.GetPreloadedMesh("UFO");
            _model.RenderStates.Lighted = false;
            _model.Size = 0.02f;
            _model.Orient(new BrumeVector(0, -1, 0), new BrumeVector(0, 0, 1));
            _model.Pos = pPosition;

            // The sine swing in Z is centred on this value, so the ship weaves around its spawn
            // lane.
            _fInitialZ = pPosition.Z;

            _model.MoveEvent += new BrumeObjectMoveDelegate(_model_MoveEvent);
        }
        #endregion

        void _model_MoveEvent(BrumeObject obj, float fElapsedTime)
        {
            // v sets both the forward step and the sine phase. An elapsed time of 250 gives v = 1,
            // which moves X by 1 and advances the phase by one radian; the sine times 2 keeps Z
            // within ±2 of its starting value.
            float v = fElapsedTime/250;
            _fSinus += v;

            obj.Pos.X += v;
            obj.Pos.Z = this._fInitialZ + (float)Math.Sin(_fSinus) * 2;

            // Rotation autour de l'axe Y
            _fRotation += fElapsedTime / 1000;
            // The facing vector traces a circle in the XZ plane, turning one radian for each 1000
            // units of elapsed time.
            _model.Orient(new BrumeVector(0, -1, 0), new BrumeVector((float)Math.Sin(_fRotation), 0, (float)Math.Cos(_fRotation)));
        }
    }
}
