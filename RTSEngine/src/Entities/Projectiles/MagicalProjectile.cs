/*
 * Projectile drawn as a billboarded textured square that homes in on its target at a fixed rate
 * before the base class checks for collision. Two color filterings each start the other when they
 * end, so the square keeps alternating between orange and yellow tints for as long as it exists.
 */
using System;
using Brume;
using RTSEngine.GameLogic;
using RTSEngine.Entities.Static.Buildings.Towers;


namespace RTSEngine.Entities.Projectiles
{
	/// <summary>
	/// Summary description for MagicalProjectile.
	/// </summary>
	public class MagicalProjectile : BalisticProjectile
	{
		/// <summary>
		/// Colorfiltering lors du lancement du projectile
		/// </summary>
		private ColorFiltering launchcolorfiltering;
		/// <summary>
		/// Colorfiltering lors de l'imimpact du projectile
		/// </summary>
		private ColorFiltering impactcolorfiltering;
		public MagicalProjectile (BrumeVector pLocation, WorldEntity pTarget, int pDamage):base(pLocation,pTarget,pDamage)
		{
			_object = new BrumeSquareTextured(RTSEngineForm.Engine, "o");
			_object.Mesh.Init();
			_object.Init();
			_object.RenderStates.Texture[0] = RTSEngineForm.Engine.GetTexture("dno3.png");
			// ZBuffered is turned off below, so the glow is drawn without depth testing and is not
			// hidden by other geometry.
			_object.RenderStates.AlphaBlending = BrumeRenderParams.ALPHABLENDING_INVERTSOURCE;
			_object.Pos = pLocation;
			_object.Pos.Y += 0.1F;
			_object.Size = 1.0F;
			_object.RenderStates.UseOwnAmbientLight = true;
			_object.Billboarding = true;
			_object.RenderStates.AmbientLight=System.Drawing.Color.FromArgb(150,150,150);
			_object.RenderStates.ZBuffered=false;
			_object.Up=new BrumeVector(0.5f,0.5f,-0.5f);
			_object.MoveEvent+=new BrumeObjectMoveDelegate(_object_MoveEvent);
			_object.RenderStates.Lighted=true;
		

			launchcolorfiltering=new ColorFiltering(_object,System.Drawing.Color.Orange,1f);
			launchcolorfiltering.OnEnd+=new ColorFiltering.ColorFilteringEvent(launchcolorfiltering_OnEnd);
			impactcolorfiltering=new ColorFiltering(_object,System.Drawing.Color.Yellow,0.5f);
			impactcolorfiltering.OnEnd+=new ColorFiltering.ColorFilteringEvent(impactcolorfiltering_OnEnd);
			// Only the launch filtering is started here; the two OnEnd handlers keep the cycle
			// going after it.
			launchcolorfiltering.Begin();

		}

		public override void Update(float pElapsedTime, GameMap pGameMap)
		{
			// The direction is recomputed every frame, so the projectile follows a target that
			// moves.
			BrumeVector oDirection = Target.Location - _object.Pos;
			oDirection.Normalize();
			// Moves 0.01 units per elapsed time unit; for example, 100 units of elapsed time give
			// a step of 1 unit.
			_object.Pos += oDirection * pElapsedTime * 0.01F;
			// The base update runs after the move, so collision checks use the new position.
			base.Update(pElapsedTime, pGameMap);
		}

		private void launchcolorfiltering_OnEnd()
		{
			// Orange ends and yellow starts; the next handler starts orange again, so the loop
			// never stops by itself.
			impactcolorfiltering.Begin();
		}
		private void impactcolorfiltering_OnEnd()
		{
			launchcolorfiltering.Begin();
		}

		private void _object_MoveEvent(BrumeObject obj, float fElapsedTime)
		{
			
		}
	}
}
