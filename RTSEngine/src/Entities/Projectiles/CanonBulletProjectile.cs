/*
 * Splash projectile drawn as the cached mine mesh, scaled down to 0.008 and placed half a unit
 * above its launch point.
 */
using Brume;

namespace RTSEngine.Entities.Projectiles
{
	public class CanonBulletProjectile : SplashProjectile
	{
		private const float SIZE = 0.008f;

		/// <summary>
		/// The base receives fixed values 1, 2.0f and 1.
		/// </summary>
		public CanonBulletProjectile (BrumeVector pLocation, WorldEntity pTarget,int pDamage):base(pLocation, pTarget, 1, 2.0f, 1)
		{
			//Creation du mesh de la tower
			BrumeXMesh mesh = EntitiesModelLoader.GetModel(RTSEngineForm.Engine, "mine.X");

			_object = new BrumeLightedObject(RTSEngineForm.Engine, "CanonBulletProjectile");
			_object.Mesh = mesh;
			_object.Init();

			BrumeVector p=pLocation;
			p.Y+=0.5f;
			_object.Pos=p;
			_object.Size = SIZE;
			// Orients the mesh with the Y axis as its direction and the Z axis as its up vector,
			// as the towers do.
			_object.Orient(new BrumeVector(0.0f, 1.0f, 0.0f), new BrumeVector(0.0f, 0.0f, 1.0f));
		}
		
	}
}
