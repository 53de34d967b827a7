/*
 * A lazily created shared instance holds the Brume engine and a per-id cache of tile meshes.
 * Initialize must set the engine before the static getters are used. DestroyInstance drops the
 * instance, so the next GetInstance starts with an empty cache and no engine.
 */
using System;
using System.Collections.Generic;
using Brume;

namespace RTSEngine
{
	public class MapTexturesAndModelsManager
	{
		private Dictionary<int, BrumeSquareMeshTextured> _precachedMeshs = new Dictionary<int,BrumeSquareMeshTextured>();

		private static MapTexturesAndModelsManager singleton;

        private Brume.Brume _oBrume;

		public static MapTexturesAndModelsManager GetInstance()
		{
			if (singleton == null)
			{
				singleton = new MapTexturesAndModelsManager();
			}
			return singleton;
		}

		public static void DestroyInstance()
		{
			singleton = null;
		}

        public void Initialize(Brume.Brume pBrume)
        {
            _oBrume = pBrume;
        }

        public static Brume.BrumeTexture GetTextureFromId(int pId, String pMapType)
        {
            MapTexturesAndModelsManager oManager = GetInstance();
            // The texture name is map type, id and .jpg, e.g. type desert and id 3 give
            // desert3.jpg.
            return oManager._oBrume.GetTexture(String.Format("{0}{1}.jpg", pMapType, pId));
        }

		public static Brume.BrumeSquareMeshTextured GetModelFromId(int pId) 
		{
            MapTexturesAndModelsManager oManager = GetInstance();
			if(oManager._precachedMeshs.ContainsKey(pId))
				return oManager._precachedMeshs[pId];

			// Built and initialized once per id; later calls return this same mesh object.
			Brume.BrumeSquareMeshTextured oModel = new BrumeSquareMeshTextured(oManager._oBrume, "baseTile" + pId,0,0) ;
            oModel.Init();
			oManager._precachedMeshs.Add(pId,oModel);
			return oModel;
		}
	}
}
