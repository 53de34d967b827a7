using System;
using Brume;
using RTSEngine.GameLogic;

namespace RTSEngine.Entities.Projectiles
{
	/// <summary>
	/// Summary description for Projectile.
	/// </summary>
	public abstract class Projectile
	{
		/// <summary>
		/// L'objet associ‚ avec le projectile
		/// </summary>
		protected BrumeObject _object;
		/// <summary>
		/// La cible
		/// </summary>
		protected WorldEntity _target;
		/// <summary>
		/// Le nombre de d‚gats du projectile
		/// </summary>
		private int _iDamage;

		public int Damage
		{
			get{return _iDamage;}
			set{_iDamage=value;}
		}
		public BrumeObject Object
		{
			get{return _object;}
			set{_object=value;}
		}
		public WorldEntity Target
		{
			get{return _target;}
			set{_target=value;}
		}
		/// <summary>
		/// Construit un projectile
		/// </summary>
		/// <param name="pTarget">La cible</param>
		/// <param name="pDamage">Les dgats du projectile</param>
		public Projectile(WorldEntity pTarget, int pDamage)
		{
			
			_target=pTarget;
			_iDamage=pDamage;
			// Registration happens in the base constructor, before the subclass creates _object.
			// Update must not run until the constructor has finished.
			RTSEngineForm.Engine.ProjectilesManager.Add(this);			
		}
		/// <summary>
		/// Met a jour le projectile
		/// </summary>
		/// <param name="pElapsedTime">Le temps ecoul‚</param>
		/// <param name="pGameMap"></param>
		public virtual void Update(float pElapsedTime,GameMap pGameMap)
		{
			// The target check runs first. If it removes the projectile, the map check still runs
			// on the same _object in this call.
			CheckCollision();
			CheckCollisionWithMapEntities(pGameMap);
		}
		/// <summary>
		/// V‚rifie si le projectile est en contact avec une entit‚ statique sur la carte autre qu'un batiment
		/// </summary>
		/// <param name="pGameMap"></param>
		protected void CheckCollisionWithMapEntities(GameMap pGameMap)
		{
			// Positions are rounded to the nearest grid cell. For example, 3.6 and 4.4 both map to
			// cell 4. The grid y index comes from world Z.
			int x=(int)Math.Round(_object.Pos.X);
			int y=(int)Math.Round(_object.Pos.Z);
			// A projectile leaving the map is destroyed without doing damage.
			if(x<0||x>=pGameMap.PhysicMap.Width||y<0||y>=pGameMap.PhysicMap.Height)
			{
				Remove();
				return;
			}
			if(PhysicMap.MapEntities[x,y]!=null)
			{
				//Si on est en collision avec un arbre, on le supprime.
				foreach(MapEntity me in PhysicMap.MapEntities[x,y])
				{
					me.Remove();
				}
				
			}
		}
		/// <summary>
		/// V‚rifie si le projectile est en contact avec la cible
		/// </summary>
		protected void CheckCollision()
		{
			float x=_object.Pos.X;
			float y=_object.Pos.Z;
			float cx=Target.Location.X;
			float cy=Target.Location.Z;
			// The squared distance is cut to an int, so any distance under 1 unit gives 0 and
			// counts as a hit.
			int dist=(int)((x-cx)*(x-cx)+(y-cy)*(y-cy));
			// When the target is already dead, the projectile is also dropped, through Hit.
			if(dist<0.001f || Target.Constitution<=0)
			{
				Hit(Target);	
			}
		}
		/// <summary>
		/// Le projectile touche la cible
		/// </summary>
		/// <param name="pTarger"></param>
		protected virtual void Hit(WorldEntity pTarger)
		{
			// The projectile is unregistered before damage is applied, so it cannot be counted
			// twice.
			Remove();
			Target.Hit(this);
		}
		/// <summary>
		/// Supprime le projectile
		/// </summary>
		public void Remove()
		{
			RTSEngineForm.Engine.RemoveObject(_object);
			RTSEngineForm.Engine.ProjectilesManager.Remove(this);
		}
	}
}
