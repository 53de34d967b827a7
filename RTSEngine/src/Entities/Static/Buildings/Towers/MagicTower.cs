/*
 * Tower that shows a circular range marker and a textured square above its mesh, which grows and
 * spins on each move event. Attack resets the cooldown, launches a MagicalProjectile from the
 * square's height and shrinks the square back to its starting size, so the square visibly
 * recharges between shots.
 */
using System;
using System.Drawing;
using Brume;
using RTSEngine.Entities.Projectiles;
using RTSEngine.GameLogic;

namespace RTSEngine.Entities.Static.Buildings.Towers
{
	/// <summary>
	/// Summary description for MagicTower.
	/// </summary>
	public class MagicTower : Tower
	{
		/// <summary>
		/// Taille de la tour
		/// </summary>
		private const float SIZE=0.014f;
		/// <summary>
		/// Counted down by the elapsed time in Tower.Update.
		/// </summary>
		private const int COOLDOWN=2000;
		private const int RANGEDISTANCE=5;
		private const int DMG=16;
		private const int CONSTITUTION=250;
		/// <summary>
		/// Rotation courante de la sphere au dessus de la tour
		/// </summary>
		private float _fCurrentRotation;
		/// <summary>
		/// La sphere au dessus de la tour
		/// </summary>
		private BrumeSquareTextured _magicalSphere;

		public MagicTower (BrumeVector pLocation, int pOwnerId):base(pLocation,COOLDOWN,RANGEDISTANCE,CONSTITUTION,pOwnerId)
		{
			BrumeXMesh mymesh=EntitiesModelLoader.GetModel(RTSEngineForm.Engine,"Tower metal.X");
			_object=new BrumeLightedObject(RTSEngineForm.Engine,"ok");
			_object.Size=SIZE;
			_object.RenderStates.Lighted=true;
			_object.RenderStates.UseOwnAmbientLight=true;
			_object.RenderStates.AmbientLight=Color.FromArgb(50,50,50);
			_object.Mesh=mymesh;
			_object.Orient(new BrumeVector(0f,1f,0f),new BrumeVector(0f,0f,1f));
			_object.Pos=pLocation;
			_object.Pos.Y+=0.007f;
			// Dividing by SIZE gives a box that spans a 1×1 footprint and 4 units of height once
			// it is scaled by SIZE; for example, 0.5/0.014 ≈ 35.7 mesh units × 0.014 = 0.5.
			_object.AddBoundingBox(new BrumeBoundingBox(new BrumeVector(-0.5f,-0.5f,0)/SIZE,new BrumeVector(0.5f,0.5f,4)/SIZE));
			Range=new CircularRange(10,this,pLocation,Color.Green);


			_magicalSphere=new BrumeSquareTextured(RTSEngineForm.Engine,"o");
			_magicalSphere.Mesh.Init();
			_magicalSphere.RenderStates.Texture[0]=RTSEngineForm.Engine.GetTexture("dno3.png");
			_magicalSphere.RenderStates.AlphaBlending=BrumeRenderParams.ALPHABLENDING_INVERTSOURCE;
			_magicalSphere.Pos=pLocation;
			// This height of 3.2 matches the launch height used in Attack, so projectiles leave
			// from the square.
			_magicalSphere.Pos.Y+=3.2f;
			// Starts small and grows in the move handler; Attack also sets it back to 0.1.
			_magicalSphere.Size=0.1f;
		
			_magicalSphere.MoveEvent+=new BrumeObjectMoveDelegate(_magicalSphere_MoveEvent);
			_magicalSphere.RenderStates.UseOwnAmbientLight=true;
			_magicalSphere.AddBoundingBox(new BrumeBoundingBox(new BrumeVector(-0.5f,-0.5f,0)/SIZE,new BrumeVector(0.5f,0.5f,0.5f)/SIZE));

		}
		public override void UpdatePreviewPosition(BrumeVector pLocation)
		{
			base.UpdatePreviewPosition(pLocation);
			// The sphere keeps the 3.2 height offset set in the constructor.
			_magicalSphere.Pos=pLocation;
			_magicalSphere.Pos.Y+=3.2f;
			
		}

		private void _magicalSphere_MoveEvent(BrumeObject obj, float fElapsedTime)
		{
			// The size grows 0.0005 per elapsed unit until it passes 1. Going from 0.1 to 1 takes
			// 0.9/0.0005 = 1800 units, which is just under the 2000 cooldown. The last step can
			// overshoot 1 slightly.
			if(_magicalSphere.Size<1)
			{
				_magicalSphere.Size+=(fElapsedTime*0.0005f);
			}
			// The angle builds up without bound; Cos and Sin wrap it.
			_fCurrentRotation+=fElapsedTime*0.03f;
			// Faces the square along the camera direction. It uses the cross of that direction
			// with a unit vector turning in the XY plane as the up vector, so the square spins
			// about the view axis.
			_magicalSphere.Orient(_magicalSphere.brume.ActiveCamera.Dir,BrumeVector.Cross(_magicalSphere.brume.ActiveCamera.Dir,new BrumeVector((float)Math.Cos(_fCurrentRotation),(float)Math.Sin(_fCurrentRotation),0)));
			_magicalSphere.Up.Normalize();
		}
		/// <summary>
		/// Attaque la tour
		/// </summary>
		public override void Attack()
		{
			_fCurrentCoolDown=CoolDown;
			BrumeVector pos=Location;
			pos.Y+=3.2f;
			// The projectile registers itself with the projectiles manager in its base
			// constructor, so the local variable is not needed to keep it alive.
			MagicalProjectile proj=new MagicalProjectile(pos,Target,DMG);
			_magicalSphere.Size=0.1f;
		}


		public override void Remove()
		{
			// The base call removes the main object, the life bar and the range marker; the sphere
			// belongs only to this class, so it is removed here.
			base.Remove();
			if(_magicalSphere!=null)
			{
				_magicalSphere.brume.RemoveObject(_magicalSphere);
			}
			if(_object!=null)
			{
				_object.brume.RemoveObject(_object);
			}
		}
	}
}
