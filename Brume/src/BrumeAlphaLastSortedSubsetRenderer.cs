using System.Collections.Generic;

namespace Brume
{
    /// <summary>
    /// Like BrumeAlphaLastSortedRenderer, but a complex mesh is split by subset: its opaque
    /// subsets are drawn with the opaque objects, and each translucent subset (material alpha
    /// below 255) is sorted on its own with the alpha objects.
    /// </summary>
    class BrumeAlphaLastSortedSubsetRenderer : BrumeAlphaLastSortedRenderer
    {
        public BrumeAlphaLastSortedSubsetRenderer(Brume brume)
            : base(brume)
        {
        }

        protected override void RenderOpaques(List<BrumeObject> list)
        {
            foreach (BrumeObject obj in list)
            {
                if (obj.IsVisible())
                {
                    BrumeComplexMesh mesh = obj.Mesh as BrumeComplexMesh;
                    if (obj.RenderStates.AlphaBlending != BrumeRenderParams.ALPHABLENDING_NO)
                    {
                        AddAlpha(obj, null, -1, new BrumeVector(0, 0, 0));
                    }
                    else if (mesh != null && obj.MeshFrame != null)
                    {
                        mesh.drawOnlyNonAlphas = true;
                        Draw(obj);
                        mesh.drawOnlyNonAlphas = false;
                        for (BrumeMeshGeometry geo = obj.MeshFrame.Geometry; geo != null; geo = geo.nextGeometry)
                        {
                            for (int subset = 0; geo.alpha != null && subset < geo.alpha.Length; subset++)
                            {
                                if (geo.alpha[subset])
                                    AddAlpha(obj, geo, subset, SubsetPosition(geo, subset));
                            }
                        }
                    }
                    else
                    {
                        Draw(obj);
                    }
                    if (obj.Childs.Count > 0) RenderOpaques(obj.Childs);
                }
            }
        }

        /// <summary>
        /// Draws a queued object, or its one subset with alpha blending on.
        /// </summary>
        protected override void RenderAlpha(BrumeObjectAlphaInfo info)
        {
            if (info.subset == -1)
            {
                base.RenderAlpha(info);
                return;
            }
            brume.GraphicApi.SetWorld(info.alphaObj.WorldTransformation);
            brume.ComputeObjectStates(info.alphaObj);
            if (brume.EngineRenderStates.AlphaBlending == BrumeRenderParams.ALPHABLENDING_NO)
                brume.GraphicApi.SetAlphaBlending(BrumeRenderParams.ALPHABLENDING_INVERTSOURCE);
            info.alphaObj.OnBeforeRender();
            info.alphaObj.RenderGeometrySubset(info.geo, info.subset);
        }

        /// <summary>
        /// The subset's own point when the mesh gives one per subset, else the centre of the
        /// geometry's bounding sphere.
        /// </summary>
        private BrumeVector SubsetPosition(BrumeMeshGeometry geo, int subset)
        {
            if (geo.positions != null && subset < geo.positions.Length && geo.positions.Length > 1)
                return geo.positions[subset];
            if (geo.boundingSphereRadius > 0)
                return geo.boundingSpherePos;
            return new BrumeVector(0, 0, 0);
        }
    }
}
