using System;
using RTSEngine.Entities.Projectiles;
using Brume;
using System.Drawing;

namespace RTSEngine.Entities.Static.Buildings.Towers
{

	/// <summary>
	/// Summary description for CanonTower.
	/// </summary>
	public class CanonTower : Tower
	{
		
		/// <summary>
		/// Taille de la tour
		/// </summary>
		private const float SIZE=0.014f;
		/// <summary>
		/// The cooldown is counted in the same units as the elapsed time passed to Update. For
		/// example, Update calls of 16 each bring 2000 down to 0 in 125 calls.
		/// </summary>
		private const int COOLDOWN=2000;
		private const int RANGEDISTANCE=10;
		/// <summary>
		/// Le nombres de points de dmg d'un projectile
		/// </summary>
		private const int DMG=22;
		/// <summary>
		/// Le nombres de points de vie de la tour
		/// </summary>
		private const int CONSTITUTION=250;
		public CanonTower (BrumeVector pLocation, int pOwnerId):base(pLocation,COOLDOWN,RANGEDISTANCE,CONSTITUTION,pOwnerId)
		{
			// The mesh is shared through EntitiesModelLoader, so every cannon tower points at the
			// same BrumeXMesh instance.
			BrumeXMesh mymesh=EntitiesModelLoader.GetModel(RTSEngineForm.Engine,"Basic Metal Tower.X");
			_object=new BrumeLightedObject(RTSEngineForm.Engine,"canonTower");
			_object.Size=SIZE;
			_object.RenderStates.Lighted=true;
			_object.RenderStates.UseOwnAmbientLight=true;
			_object.RenderStates.AmbientLight=Color.FromArgb(50,50,50);
			_object.Mesh=mymesh;
			_object.Orient(new BrumeVector(0f,1f,0f),new BrumeVector(0f,0f,1f));
			_object.Pos=pLocation;
			_object.Pos.Y+=0.007f;
			// The box corners are divided by SIZE because the object is drawn scaled by SIZE. This
			// keeps the box at about 1×1×4 world units.
			_object.AddBoundingBox(new BrumeBoundingBox(new BrumeVector(-0.5f,-0.5f,0)/SIZE,new BrumeVector(0.5f,0.5f,4)/SIZE));
			// Range is set only after _object exists, because the range indicator is built with
			// this tower.
			Range=new CrossRange(20,this,pLocation,Color.Green);
		}

		public override void UpdatePreviewPosition(BrumeVector pLocation)
		{
		
			base.UpdatePreviewPosition (pLocation);
		}
		/// <summary>
		/// La tour attaque sa cible, ajoute un nouveau projectile dans le projectilesmanager
		/// </summary>
		public override void Attack()
		{
			// Resets the cooldown before firing. The projectile registers itself with the
			// ProjectilesManager in its constructor, so the local variable is never needed.
			_fCurrentCoolDown=CoolDown;
			BrumeVector pos=Location;
			// The bullet starts 2.2 above the tower. CanonBulletProjectile then adds another 0.5.
			pos.Y+=2.2f;
			CanonBulletProjectile balle=new CanonBulletProjectile(pos,Target,DMG);
		}
		/// <summary>
		/// Supprime la tour
		/// </summary>
		public override void Remove()
		{
			base.Remove();
			if(_object!=null)
			{
				_object.brume.RemoveObject(_object);
			}
		}
	}
}
