using System;
using System.Collections.Generic;
using Brume;

namespace TestBrume
{
    /// <summary>
    /// Holds meshes by name so they are built once and then shared by every object that uses them.
    /// </summary>
    class MeshLoader
    {
        #region Singleton
        private static MeshLoader singleton;

        /// <summary>
        /// Récupérer l'instance du chargeur de mesh
        /// </summary>
        /// <returns></returns>
        public static MeshLoader GetInstance()
        {
            if (MeshLoader.singleton == null)
            {
                MeshLoader.singleton = new MeshLoader();
            }
            return MeshLoader.singleton;
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Constructeur
        /// </summary>
        public MeshLoader()
        {
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Initialiser le chargeur de mesh
        /// </summary>
        /// <param name="pMesh"></param>
        public void Initialize(BrumeMesh pMesh)
        {
            // Dictionary.Add throws if a mesh with the same name was already registered.
            _lstMeshs.Add(pMesh.name, pMesh);
        }

        /// <summary>
        /// Obtenir un mesh
        /// </summary>
        /// <param name="pName"></param>
        /// <returns></returns>
        public static BrumeMesh GetPreloadedMesh(String pName)
        {
            // Throws KeyNotFoundException if the name was never registered, so GameInit has to
            // register a mesh before any object asks for it.
            return GetInstance()._lstMeshs[pName];
        }

        private Dictionary<String, BrumeMesh> _lstMeshs = new Dictionary<string, BrumeMesh>();
        #endregion
    }
}
