using System;
using Brume;
using RTSEngine.GameLogic;
using RTSEngine.Entities.Projectiles;

namespace RTSEngine.Entities.Static.Buildings.Towers
{
	/// <summary>
	/// Summary description for Tower.
	/// </summary>
	public abstract class Tower:Building
	{
		/// <summary>
		/// Le delais avant la prochaine attaque
		/// </summary>
		protected float _fCurrentCoolDown;

		
		/// <summary>
		/// L'indicateur de range, une croix pour les tours de canons, un cercle pour les tours magiques
		/// </summary>
		private BaseRange _range;
		/// <summary>
		/// Les d‚gats de la tour
		/// </summary>
		protected int _iDamage;
		/// <summary>
		/// La distance d'attaque de la tour
		/// </summary>
		protected int _iRangeDistance;
		/// <summary>
		/// Le d‚lais de base
		/// </summary>
		private float _fCoolDown;
		/// <summary>
		/// La cible courante
		/// </summary>
		private WorldEntity _target;


		public int RangeDistance
		{
			get{return _iRangeDistance;}
			set{_iRangeDistance=value;}
		}

		public int Damage
		{
			get{return _iDamage;}
			set{_iDamage=value;}
		}

		public BaseRange Range
		{
			get{return _range;}
			set{_range=value;}
		}
		public float CurrentCoolDown
		{
			get{return _fCurrentCoolDown;}
		}
		public float CoolDown
		{
			get{return _fCoolDown;}
			set{_fCoolDown=value;}
		}
		public WorldEntity Target
		{
			get{return _target;}
			set{_target=value;}
		}

		/// <summary>
		/// The cooldown is set full at construction, so a new tower waits one whole period before
		/// its first shot. Width and Height are fixed at one cell for every tower.
		/// </summary>
		public Tower(BrumeVector pLocation,int pCoolDown, int pRange,int pConstitution,int pOwnerId):base(pLocation,pConstitution,pOwnerId)
		{
			_fCoolDown=pCoolDown;
			_fCurrentCoolDown=pCoolDown;
			_iRangeDistance=pRange;
			Width=1;
			Height=1;
		}
		public override void UpdatePreviewPosition(BrumeVector pLocation)
		{
			// Range is assigned in the subclass constructor, after this base constructor has run.
			// A preview move before that point would find it null.
			if(Range!=null)
			{
				Range.SetPosition(pLocation);
			}
			base.UpdatePreviewPosition (pLocation);
		}
		/// <summary>
		/// Met a jour la tour
		/// </summary>
		/// <param name="pGameMap"></param>
		/// <param name="pElapsedTime"></param>
		public override void Update(GameMap pGameMap, float pElapsedTime)
		{
			// The AI runs before the cooldown is lowered. Attack sets _fCurrentCoolDown back to
			// CoolDown, and Update lowers it by the elapsed time each frame. The value can go
			// below zero while no target is found.
			TowersAI.UpdateTowerAI(this,pGameMap);	
			_fCurrentCoolDown-=pElapsedTime;
		}
		/// <summary>
		/// La tour attaque la cible
		/// </summary>
		public virtual void Attack()
		{
		}
		/// <summary>
		/// Supprimme la tour
		/// </summary>
		public override void Remove()
		{
			// Unlike UpdatePreviewPosition, this does not check Range for null.
			base.Remove ();
			Range.Remove();
		}

	}
}
