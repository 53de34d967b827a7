using System;
using Brume;
using RTSEngine.GameLogic;

namespace RTSEngine.Entities.Moveable
{
	/// <summary>
	/// Summary description for MoveableObject.
	/// </summary>
	public abstract class MoveableEntity : WorldEntity
	{
		/// <summary>
		/// La vitesse max
		/// </summary>
		protected float _fMaxSpeed;
		/// <summary>
		/// La vitesse curr
		/// </summary>
		protected float _fSpeed;
		/// <summary>
		/// La direction de l'entit‚
		/// </summary>
		protected BrumeVector _Dir;
		/// <summary>
		/// Indique si l'entit‚ est en mouvement ou non
		/// </summary>
		protected bool _bIsMoving;
		/// <summary>
		/// Le behavior que l'entit‚ doit avoir
		/// </summary>
		protected MoveableEntityBehavior _behavior;

		public float Speed
		{
			get{return _fSpeed;}
			set{_fSpeed=value;}
		}
		public float MaxSpeed
		{
			get{return _fMaxSpeed;}
			set{_fMaxSpeed=value;}
		}
		public virtual BrumeVector Dir
		{
			get{return _Dir;}
			set{_Dir=value;
				_Dir.Normalize();	
				}
		}
		public bool IsMoving
		{
			get{return _bIsMoving;}
			set{_bIsMoving=value;}
		}

		public MoveableEntityBehavior Behavior
		{
			get{return _behavior;}
			set{_behavior=value;}
		}

		public MoveableEntity ()
		{
			
		}
		/// <summary>
		/// All movement is delegated. An entity with no behavior stays still.
		/// </summary>
		public override void Update(GameMap pGameMap,float pElapsedTime)
		{
			if(_behavior!=null)
			{
				_behavior.Update(pGameMap,pElapsedTime);
			}
		}
	}
}
