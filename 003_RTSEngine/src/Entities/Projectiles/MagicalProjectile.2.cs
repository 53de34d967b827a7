using System;
using Brume;
using RTSEngine.GameLogic;

namespace RTSEngine.Entities.Projectiles
{
    public class MagicalProjectile : BalisticProjectile
    {
        public MagicalProjectile(BrumeVector pLocation, WorldEntity pTarget, int pDamage)
            : base(pLocation, pTarget, pDamage)
        {
            _object = new BrumeSquareTextured(RTSEngineForm.Engine, "o");
            _object.Mesh.Init();
            _object.Init();
            _object.RenderStates.Texture[0] = RTSEngineForm.Engine.GetTexture("dno3.png");
            _object.RenderStates.AlphaBlending = BrumeRenderParams.GenericAlphaBlending;
            // The shared location vector is offset by 0.1 in Y to lift the sprite above the
            // ground.
            _object.Pos = pLocation;
            _object.Pos.Y += 0.1F;
            _object.Size = 1.0F;
            _object.RenderStates.UseOwnAmbientLight = true;
            _object.Billboarding = true;
        }

        public override void Update(float pElapsedTime, GameMap pGameMap)
        {
            // Homes in on the target's current position every frame at 0.01 units per elapsed time
            // unit, normalized so the speed does not depend on distance.
            BrumeVector oDirection = Target.Location - _object.Pos;
            oDirection.Normalize();
            _object.Pos += oDirection * pElapsedTime * 0.01F;
            base.Update(pElapsedTime, pGameMap);
        }
    }
}
