using Brume;
using System.Collections.Generic;

namespace RTSEngine.Entities
{
	/// <summary>
	/// Summary description for EntitiesModelLoader.
	/// </summary>
	public class EntitiesModelLoader
	{
		/// <summary>
		/// Liste des meshs charg‚s
		/// </summary>
		private	static Dictionary<string,BrumeXMesh> _lstMeshs=new Dictionary<string,BrumeXMesh>();
		
		/// <summary>
		/// Retourne le mesh g‚r‚ par la string en param‚tre. Charge le mesh si n‚cessaire
		/// </summary>
		/// <param name="pBrume"></param>
		/// <param name="pModelName"></param>
		/// <returns></returns>
		public static BrumeXMesh GetModel(Brume.Brume pBrume,string pModelName)
		{
			// One BrumeXMesh per name, cached for the life of the process and shared by every
			// caller. The name acts both as the key and as the file to load. The cache has no
			// locking, so it must be used from one thread.
			if(_lstMeshs.ContainsKey(pModelName))
			{
				return _lstMeshs[pModelName];
			}
			BrumeXMesh mymesh=new BrumeXMesh(pBrume,pModelName,pModelName,false);
			_lstMeshs.Add(pModelName,mymesh);
			return mymesh;
		}
	}
}
