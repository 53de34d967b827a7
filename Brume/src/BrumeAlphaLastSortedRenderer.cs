using System.Collections;
using System.Collections.Generic;

namespace Brume
{
    /// <summary>
    /// Draws the opaque objects first, in list order, then the alpha-blended ones from the
    /// farthest to the nearest, so that what lies behind a translucent object is already drawn.
    /// </summary>
    class BrumeAlphaLastSortedRenderer : BrumeRenderer, ISorter
    {
        protected Brume brume;
        protected ISwap swap = new DefaultSwap();
        protected List<BrumeObjectAlphaInfo> alphas = new List<BrumeObjectAlphaInfo>(10);

        public BrumeAlphaLastSortedRenderer(Brume brume)
        {
            this.brume = brume;
        }

        public void Render(List<BrumeObject> list)
        {
            alphas.Clear();
            RenderOpaques(list);
            Sort(alphas);
            foreach (BrumeObjectAlphaInfo info in alphas)
            {
                RenderAlpha(info);
            }
        }

        /// <summary>
        /// Draws the visible opaque objects and their childs, and queues the alpha ones.
        /// Invisible objects are skipped together with their whole subtree.
        /// </summary>
        protected virtual void RenderOpaques(List<BrumeObject> list)
        {
            foreach (BrumeObject obj in list)
            {
                if (obj.IsVisible())
                {
                    if (obj.RenderStates.AlphaBlending != BrumeRenderParams.ALPHABLENDING_NO)
                        AddAlpha(obj, null, -1, new BrumeVector(0, 0, 0));
                    else
                        Draw(obj);
                    if (obj.Childs.Count > 0) RenderOpaques(obj.Childs);
                }
            }
        }

        /// <summary>
        /// Draws a queued object.
        /// </summary>
        protected virtual void RenderAlpha(BrumeObjectAlphaInfo info)
        {
            Draw(info.alphaObj);
        }

        /// <summary>
        /// Sets the object's world and states, lets BeforeRenderEvent handlers change them, then
        /// renders the object.
        /// </summary>
        protected void Draw(BrumeObject obj)
        {
            brume.GraphicApi.SetWorld(obj.WorldTransformation);
            brume.ComputeObjectStates(obj);
            obj.OnBeforeRender();
            obj.Render();
            if (obj.HasBoundingVolume && obj.ShowBoundingVolumes) obj.RenderBoundingVolumes();
        }

        /// <summary>
        /// Queues an object, or one subset of it, with the depth of the given point of the object:
        /// its distance along the camera's view, or its Z for HUD objects.
        /// </summary>
        protected void AddAlpha(BrumeObject obj, BrumeMeshGeometry geo, int subset, BrumeVector point)
        {
            BrumeObjectAlphaInfo info = new BrumeObjectAlphaInfo();
            info.alphaObj = obj;
            info.geo = geo;
            info.subset = subset;
            point = BrumeVector.Transform(point, obj.WorldTransformation);
            if (obj.RenderStates.Perspective != BrumeRenderParams.PERSPECTIVE_HUD && brume.ActiveCamera != null)
                point = BrumeVector.Transform(point, brume.ActiveCamera.ViewMatrix);
            info.alphaZ = point.Z;
            alphas.Add(info);
        }

        /// <summary>
        /// Orders BrumeObjectAlphaInfo from the largest depth to the smallest. Insertion sort:
        /// equal depths keep their drawing order.
        /// </summary>
        public void Sort(IList list)
        {
            for (int i = 1; i < list.Count; i++)
            {
                for (int j = i; j > 0 && ((BrumeObjectAlphaInfo)list[j - 1]).alphaZ < ((BrumeObjectAlphaInfo)list[j]).alphaZ; j--)
                {
                    swap.Swap(list, j - 1, j);
                }
            }
        }
    }
}
