/*
 * Builds the game's starting camera, a zoomable RTS camera placed at the given point and aimed
 * mostly downward.
 */
using System;
using RTSEngine.GUI.Camera;
using RTSEngine.GameLogic;
using Brume;
using RTSEngine.Entities.Moveable.MoveableEntities;


namespace FunTD
{
    class GameCamera : ZoomRTSCamera
    {
        public GameCamera(BrumeVector pLocation)
            : base(pLocation)
        {
            this.Pos = pLocation;
            this.Dir = new BrumeVector(0.004f, -0.8f, 0.2f); // vers le bas
            this.Dir.Normalize();

            // Crossing with the X axis yields an up vector perpendicular to the view direction.
            this.Up = BrumeVector.Cross(this.Dir, new BrumeVector(1, 0, 0)); // produit vectoriel
            this.Up.Normalize();

            this.Orient(this.Dir, this.Up); // sinon TurnZ ne marchera pas
        }
    }
}
