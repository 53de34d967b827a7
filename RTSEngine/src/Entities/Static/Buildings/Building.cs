using RTSEngine.GameLogic;
using RTSEngine.Entities.Projectiles;
using System.Drawing;
using Brume;
namespace RTSEngine.Entities.Static.Buildings
{
	/// <summary>
	/// Summary description for Building.
	/// </summary>
	public class Building : WorldEntity
	{
		private int _iWidth;
		private int _iHeight;
		private BrumeSquareTextured lifesquare;
		
		public int Width
		{
			get{return _iWidth;}
			set{_iWidth=value;}
		}
		public int Height
		{
			get{return _iHeight;}
			set{_iHeight=value;}
		}
		/// <summary>
		/// Construit un batiment
		/// </summary>
		/// <param name="pLocation">La position du batiment</param>
		/// <param name="pConstitution">Les points de vie du batiment</param>
		/// <param name="pOwnerID">L'id du propr‚taire</param>
		public Building(BrumeVector pLocation, int pConstitution, int pOwnerID)
		{
			_Location=pLocation;
			_iConstitution=pConstitution;
			_iConstitutionMax=pConstitution;
			_iOwnerId=pOwnerID;
			// The health bar is a billboarded square placed above the building. Hit sets its XSize
			// to the fraction of constitution left, so it shrinks from 1 toward 0.
			lifesquare=new BrumeSquareTextured(RTSEngineForm.Engine,"constitution");
			lifesquare.Mesh.Init();
			lifesquare.RenderStates.Texture[0]=RTSEngineForm.Engine.GetTexture(Brume.Brume.NO_IMAGE);
			lifesquare.Billboarding=true;
			lifesquare.HasGlobalSize=false;
			lifesquare.YSize=0.05f;
			lifesquare.RenderStates.UseOwnAmbientLight=true;
			lifesquare.RenderStates.AmbientLight=Color.FromArgb(0,255,0);
			lifesquare.Pos=_Location;
			lifesquare.RenderStates.Lighted=true;
 
			// Offsets from the building's origin: 1 unit up and 0.8 toward negative Z.
			// UpdatePreviewPosition applies the same offsets, so the two places must stay in step.
			lifesquare.Pos.Y+=1f;
			lifesquare.Pos.Z-=0.8f;
		}

		/// <summary>
		/// Moves the display object, the stored location and the health bar together. This needs
		/// _object to be set before it is called.
		/// </summary>
		public virtual void UpdatePreviewPosition(BrumeVector pLocation)
		{
			_object.Pos=pLocation;
			_Location=pLocation;
			lifesquare.Pos=pLocation;
			lifesquare.Pos.Y+=1f;
			lifesquare.Pos.Z-=0.8f;
		}
		/// <summary>
		/// Met a jour le batiment
		/// </summary>
		/// <param name="pGameMap"></param>
		/// <param name="pElapsedTime"></param>
		public override void Update(GameMap pGameMap,float pElapsedTime)			
		{
		
		}
		
		/// <summary>
		/// Le batiment est touch‚ par un projectile
		/// </summary>
		/// <param name="pProjectile">Le projectile</param>
		public override void Hit(Projectile pProjectile)
		{
			// Damage is taken from Constitution without clamping. For example, 250 max with 22
			// left, hit by a 22-damage projectile, gives 0. The ratio is then 0, and the building
			// is removed in the same call.
			Constitution-=pProjectile.Damage;
			lifesquare.XSize=((float)Constitution)/((float)ConstitutionMax);
			
			if(Constitution<=0)
			{
				Remove();
				GameMap.RemoveBuilding(this);
			}
		}

		/// <summary>
		/// Removes only the rendered objects. Removal from the map is done by the caller (Hit).
		/// </summary>
		public override void Remove()
		{
			RTSEngineForm.Engine.RemoveObject(_object);
			RTSEngineForm.Engine.RemoveObject(lifesquare);
		}
	}
}
