/*
 * A free-flying debug camera that turns with the mouse and moves with the z, s, d and q keys. Each
 * frame it prints its direction and up vectors on screen, then hands off to the base camera's
 * Move.
 */
using Brume;

namespace RTSEngine.GUI.Camera
{
    public class DebugCamera : BrumeFPSCamera
    {
        private float MOVESPEED = 100;

        public DebugCamera(Brume.Brume pBrume, BrumeVector pPos, BrumeVector pDir, BrumeVector pUp)
            : base(pBrume, "debugCamera", pPos, pDir, pUp)
        {

        }

        public override void Move(float fElapsedTime)
        {
            this.FPSOrient((float)brume.MouseDeltaX / 2f, (float)brume.MouseDeltaY / 2f);

            // Mouse deltas are halved for turning. Each pressed key moves fElapsedTime / MOVESPEED
            // units, so 50 elapsed gives 0.5, and opposite keys pressed together cancel out.
            if (BrumeKeyboard.IsPressed(BrumeKey.z))
                this.FPSMove(Dir * (fElapsedTime / MOVESPEED));
            if (BrumeKeyboard.IsPressed(BrumeKey.s))
                this.FPSMove(-this.Dir * (fElapsedTime / MOVESPEED));
            if (BrumeKeyboard.IsPressed(BrumeKey.d))
                this.FPSMove(this.Right * (fElapsedTime / MOVESPEED));
            if (BrumeKeyboard.IsPressed(BrumeKey.q))
                this.FPSMove(-this.Right * (fElapsedTime / MOVESPEED));


            // afficher position camera
            brume.ArialFont.Reset();
            brume.ArialFont.AddMsg(10, 10, "x=" + Dir.X + "y=" + Dir.Y + "z=" + Dir.Z);
            brume.ArialFont.AddMsg(10, 20, "x=" + Up.X + "y=" + Up.Y + "z=" + Up.Z);
            
            base.Move(fElapsedTime);
        }
    }
}
