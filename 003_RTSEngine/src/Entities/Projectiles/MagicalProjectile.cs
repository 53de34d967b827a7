using Brume;
using RTSEngine.Entities.Static.Buildings.Towers;


namespace RTSEngine.Entities.Projectiles
{
	/// <summary>
	/// Summary description for MagicalProjectile.
	/// </summary>
	public class MagicalProjectile : Projectile
	{
		/// <summary>
		/// Colorfiltering lors du lancement du projectile
		/// </summary>
		private ColorFiltering lauchcolorfiltering;
		/// <summary>
		/// Colorfiltering lors de l'imimpact du projectile
		/// </summary>
		private ColorFiltering launchcolorfiltering;
		public MagicalProjectile (BrumeVector pLocation, WorldEntity pTarget, int pDamage):base(pTarget,pDamage)
		{
			BrumeXMesh sphere=EntitiesModelLoader.GetModel(RTSEngineForm.Engine,"other\\server blast\\sphere_conv.X");
			_object=new BrumeLightedObject(RTSEngineForm.Engine,"magicalBullet");
			_object.Mesh=sphere;
			_object.RenderStates.UseOwnAmbientLight=true;
			_object.RenderStates.AmbientLight=System.Drawing.Color.FromArgb(150,150,150);
			// Turning off the Z-buffer keeps the glowing sphere visible through the geometry in
			// front of it.
			_object.RenderStates.ZBuffer=false;
			_object.Size=0.00125f;
			_object.Pos=pLocation;
			_object.RenderStates.AlphaBlending=BrumeRenderParams.ALPHABLEND_AlphaBlending;
			_object.Up=new BrumeVector(0.5f,0.5f,-0.5f);
			_object.MoveEvent+=new BrumeObjectMoveDelegate(_object_MoveEvent);
			_object.RenderStates.Lighted=true;
		

			// The two filters start each other from their OnEnd events. Orange for 1 leads to
			// yellow for 0.5, and back again, for as long as the projectile exists.
			lauchcolorfiltering=new ColorFiltering(_object,System.Drawing.Color.Orange,1f);
			lauchcolorfiltering.OnEnd+=new ColorFiltering.ColorFilteringEvent(coffe);
			launchcolorfiltering=new ColorFiltering(_object,System.Drawing.Color.Yellow,0.5f);
			launchcolorfiltering.OnEnd+=new ColorFiltering.ColorFilteringEvent(fifi);
			lauchcolorfiltering.Begin();

		}

		private void coffe()
		{
			launchcolorfiltering.Begin();
		}
		private void fifi()
		{
			lauchcolorfiltering.Begin();
		}

		private void _object_MoveEvent(BrumeObject obj, float fElapsedTime)
		{
			
		}
	}
}
