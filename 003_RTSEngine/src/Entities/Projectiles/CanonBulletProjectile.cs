using Brume;

namespace RTSEngine.Entities.Projectiles
{
	/// <summary>
	/// Summary description for CanonProjectile.
	/// </summary>
	public class CanonBulletProjectile : Projectile
	{

		public CanonBulletProjectile (BrumeVector pLocation, WorldEntity pTarget,int pDamage):base(pTarget,pDamage)
		{
			BrumeXMesh sphere=EntitiesModelLoader.GetModel(RTSEngineForm.Engine,"Basic Bullet.X");
			_object=new BrumeObject(RTSEngineForm.Engine,"canonBullet");
			_object.Mesh=sphere;
			_object.Size=0.00125f;
			BrumeVector p=pLocation;
			// Added to the 2.2 offset from CanonTower.Attack, so the bullet starts 2.7 above the
			// tower.
			p.Y+=0.5f;
			_object.Pos=p;
		}
		
	}
}
