/*
 * Builds a tower whose mesh, size, damage, range shape and projectile type all come from
 * arguments. The range and each projectile are created by type name through reflection, and the
 * range receives twice the range distance, for example 6 for 3. Attack resets the cooldown and
 * launches a projectile at the current target from 2.2 above the tower's location. Remove also
 * takes the model out of the engine.
 */
using System;
using System.Collections.Generic;

using RTSEngine.Utils;
using RTSEngine.Entities.Projectiles;
using Brume;

namespace RTSEngine.Entities.Static.Buildings.Towers
{
    public class GenericTower : Tower
    {
        private string _strProjectileType;

        public GenericTower(BrumeVector pLocation, int pOwnerId, int pCoolDown, int pRangeDistance, int pConstitution,
                            string pRangeType, string pProjectileType, string pMeshName, float pSize, int pDamage)
            :base(pLocation, pCoolDown, pRangeDistance, pConstitution, pOwnerId)
        {
            _strProjectileType = pProjectileType;
            _iDamage = pDamage;

            // Creation du mesh de la tower
            BrumeXMesh mesh = EntitiesModelLoader.GetModel(RTSEngineForm.Engine, pMeshName);

            _object = new BrumeLightedObject(RTSEngineForm.Engine, "GenericTower");

            // Mise en place des attributs de _object
            _object.Size = pSize;
            _object.RenderStates.Lighted = true;
            _object.RenderStates.UseOwnAmbientLight = true;
            _object.RenderStates.AmbientLight = System.Drawing.Color.FromArgb(50,50,50);

            _object.Mesh = mesh;
            _object.Orient(new BrumeVector(0.0f, 1.0f, 0.0f), new BrumeVector(0.0f, 0.0f,1.0f));

            this._object.Pos = pLocation;
            // The model is raised by half its size, so a size of 2 sits 1 above the given point.
            this._object.Pos.Y += pSize / 2.0f;
            _object.AddBoundingBox(new BrumeBoundingBox(new Brume.BrumeVector(-0.5f, -0.5f, 0.0f) / pSize,
                                                        new Brume.BrumeVector(0.5f, 0.5f, 4.0f) / pSize));

            // Creation de la range
            this.Range = (BaseRange)TypeInvoker.InvokeConstructor(pRangeType, new object[] { pRangeDistance * 2, this, pLocation, System.Drawing.Color.Green });

        }

        public override void UpdatePreviewPosition(BrumeVector pLocation)
        {
            base.UpdatePreviewPosition(pLocation);
        }

        public override void Attack()
        {
            _fCurrentCoolDown = this.CoolDown;
            BrumeVector mainLocation = this.Location;
            mainLocation.Y = mainLocation.Y + 2.2f;
            // The projectile type is looked up by its namespace-qualified name and must have a
            // constructor that takes a location, a target and a damage value, in that order.
            Projectile proj = (Projectile)TypeInvoker.InvokeConstructor(_strProjectileType, new object[] { mainLocation, this.Target, _iDamage });
        }

        public override void Remove()
        {
            base.Remove();

            if (_object != null)
            {
                _object.brume.RemoveObject(_object);
            }
        }
    }
}
