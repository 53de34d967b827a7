/*
 * Builds a monster whose mesh, animation, lighting, size and facing rule all come from constructor
 * arguments. The mesh is loaded by name and its animations are registered. The named animation is
 * then attached to a freshly named object. After that, the Dir setter keeps the model turned
 * according to the rotation type.
 */
using System;
using System.Drawing;

using RTSEngine.Utils;

using Brume;

namespace RTSEngine.Entities.Moveable.MoveableEntities
{
    public class GenericMonster : BasicMonster
    {
        private int _iRotationType;

        public override Brume.BrumeVector Dir
        {
            get
            {
                return base.Dir;
            }
            set
            {
                // Setting base.Dir also runs BasicMonster's setter, which orients the model with Z
                // mirrored. The Orient call below replaces that result.
                base.Dir = value;

                BrumeVector vec = Dir;
                // For Dir (1,0,2), type 0 gives (-1,0,-2), type 1 swaps X and Z to give (2,0,1),
                // and any other type keeps (1,0,2).
                if (_iRotationType == 0)
                {
                    vec = -Dir;
                }
                if (_iRotationType == 1)
                {
                    vec.X = Dir.Z;
                    vec.Z = Dir.X;
                }

                _object.Orient(vec, new BrumeVector(0, 1, 0));
            }
        }

        public GenericMonster(BrumeVector pLocation, int pOwnerId, int pConstitution, int pSpeedMax, string pMeshName, bool pLighted, Color pAmbiantColor, float pSize, string pAnimationName, int pRotationType)
            :base(pLocation, pSpeedMax, pConstitution, pOwnerId)
        {
            // Creation du mesh de la tower
            BrumeXMesh mesh = EntitiesModelLoader.GetModel(RTSEngineForm.Engine, pMeshName);
            
            // ASSOCIATION DE L'ANIMATION
            BrumeAnimationManager.AddAnimationsFromMesh(mesh);

            _object = new BrumeLightedObject(RTSEngineForm.Engine, "ok" + Guid.NewGuid().ToString());
// je met un guid por eviter la confusion avec meme nom d'objet complexe dans le moteur
            _object.RenderStates.Lighted = pLighted;
            _object.RenderStates.UseOwnAmbientLight = pLighted;
            _object.RenderStates.AmbientLight = pAmbiantColor;

            _object.Mesh = mesh;
            _object.Size = pSize;

            // Positionnement en y du monstre
            pLocation.Y = pLocation.Y + pSize/2;
            _iRotationType = pRotationType;
            // This replaces the location the base constructor stored with one raised by half the
            // size, so size 2 lifts it by 1.
            _Location = pLocation;

            _object.AddBoundingBox(new BrumeBoundingBox(new Brume.BrumeVector(-0.5f, -0.5f, 0.0f) / pSize,
                                                        new Brume.BrumeVector(0.5f, 0.5f, 4.0f) / pSize));
            // ASSOCIATION DE L'ANIMATION A L'ENTITY
            _object.Animation = BrumeAnimationManager.GetAnimation(pAnimationName);
        }
    }
}
