using System;
using Brume;
using System.Drawing;
using RTSEngine.GameLogic;

namespace RTSEngine.Environments
{
    public class Sun
    {
        private BrumeDirectionalLight light;
        private BrumeVector Pos = new BrumeVector(-0.4F, 0, 0);

        public Sun()
        {
            // The light points from Pos toward the origin, here along +X.
            BrumeVector Direction = -Pos;
            Direction.Normalize();

            // Direction here is parallel to the X axis, so the side is taken across the Y axis.
            BrumeVector Side = BrumeVector.Cross(Direction, new BrumeVector(0, 1.0F, 0));
            Side.Normalize();

            light = new BrumeDirectionalLight(RTSEngineForm.Engine, "SomeLight", Direction, Side, Color.LightSteelBlue);
            light.Enabled = true;
            light.Update();
        }

        public void Update(float pElapsedTime)
        {

        }
    }
}
