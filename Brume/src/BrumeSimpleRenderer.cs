using System.Collections.Generic;

namespace Brume
{
    class BrumeSimpleRenderer : BrumeRenderer
    {
        Brume brume;

        public BrumeSimpleRenderer(Brume brume)
        {
            this.brume = brume;
        }

        /// <summary>
        /// Invisible objects are skipped together with their whole subtree.
        /// </summary>
        public void Render(List<BrumeObject> list)
        {
            foreach (BrumeObject obj in list)
            {
                if (obj.IsVisible())
                {
                    //We first set the transformation
                    brume.GraphicApi.SetWorld(obj.WorldTransformation);
                    //We then set the states
                    brume.ComputeObjectStates(obj);
                    //We render the object
                    obj.Render();
                    if (obj.HasBoundingVolume && obj.ShowBoundingVolumes) obj.RenderBoundingVolumes();
                    //We render the childs
                    if (obj.Childs.Count > 0) Render(obj.Childs);
                }
            }
        }
    }
}
