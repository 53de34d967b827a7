using Brume;
using RTSEngine.GameLogic;
using RTSEngine.Entities.Projectiles;

namespace RTSEngine.Entities
{
	/// <summary>
	/// Summary description for Entity.
	/// </summary>
	public class WorldEntity 
	{

		/// <summary>
		/// Id du propri‚taire
		/// </summary>
		protected int _iOwnerId;
		/// <summary>
		/// L'objet associ‚ ‡ l'entit‚/ le batiment, il s'agit ici d'un objet utilis‚ pour afficher cette entit‚
		/// </summary>
		protected BrumeObject _object;
		/// <summary>
		/// Les points de vies actuels
		/// </summary>
		protected int _iConstitution;
		/// <summary>
		/// Les points de vies max
		/// </summary>
		protected int _iConstitutionMax;
		/// <summary>
		/// Position du batiment
		/// </summary>
		protected BrumeVector _Location= new BrumeVector();
		/// <summary>
		/// Indique si le batiment est d‚truit
		/// </summary>
		private bool _bIsAlive=true;

		/// <summary>
		/// The setter moves the display object too, so _object must be set first. Subclasses that
		/// write _Location directly skip this.
		/// </summary>
		public BrumeVector Location
		{
			get{return _Location;}
			set{_Location=value;
				_object.Pos=value;
			}
		}
		public float X
		{
			get{return _Location.X;}
		}
		public float Y
		{
			get{return _Location.Y;}
		}
		public float Z
		{
			get{return _Location.Z;}
		}
		public int Constitution
		{
			get{return _iConstitution;}
			set{_iConstitution=value;}
		}
		public int ConstitutionMax
		{
			get{return _iConstitutionMax;}
			set{_iConstitutionMax=value;}
		}
		public int OwnerId
		{
			get{return _iOwnerId;}
			set{_iOwnerId=value;}
		}
		public bool IsAlive
		{
			get{return _bIsAlive;}
			set{_bIsAlive=value;}
		}
		/// <summary>
		/// Construit un batiment
		/// </summary>
		public WorldEntity()
		{
			// Every entity registers itself on construction. Remove is what unregisters it.
			RTSEngineForm.Engine.WorldEntitiesManager.Add(this);
		}
		/// <summary>
		/// Met a jour l'entit‚
		/// </summary>
		/// <param name="pGameMap"></param>
		/// <param name="pElapsedTime"></param>
		public virtual void Update(GameMap pGameMap,float pElapsedTime)		
		{
		
		}
		
		/// <summary>
		/// L'entit‚ est touch‚ par un projectile
		/// </summary>
		/// <param name="pDamage">Les d‚gats re‡us</param>
		public virtual void Hit(int pDamage)
		{
			// Stops a second death when several hits land after constitution reaches zero.
			if(!_bIsAlive)
			{
				return;
			}
			Constitution-=pDamage;
			if(Constitution<=0)
			{
				_bIsAlive=false;
				Remove();
				GameMap.RemoveEntity(this);
				// Copying the event into a local before the call avoids a race on unsubscribe.
				WorldEntityHandler handler=Removed;
				if(handler!=null) handler(this);
			}
		}
		/// <summary>
		/// Entit‚ touch‚
		/// </summary>
		/// <param name="pProjectile">Le projectile</param>
		public virtual void Hit(Projectile pProjectile)
		{
			Hit(pProjectile.Damage);
		}

		/// <summary>
		/// Supprime cette entit‚
		/// </summary>
		public virtual void Remove()
		{
			_bIsAlive=false;
			RTSEngineForm.Engine.RemoveObject(_object);
			RTSEngineForm.Engine.WorldEntitiesManager.Remove(this);
		}

		public delegate void WorldEntityHandler(WorldEntity pEntity);
		public event WorldEntityHandler Removed; 
	}
}
