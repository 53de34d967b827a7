/*
 * Reads monster definitions from monsterlist.xml into a dictionary keyed by monster name. While
 * reading, it preloads each definition's mesh through the shared model cache, so later requests
 * for that mesh reuse the loaded copy. The constructor does nothing, so Initialize must run before
 * MonstersDefinition holds any entries.
 */
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using Brume;
using RTSEngine.Entities.Projectiles;
using RTSEngine.GameLogic;

namespace RTSEngine.Entities.Moveable.MoveableEntities
{
	/// <summary>
	/// Summary description for MonstersMaker.
	/// </summary>
	public class MonstersMaker
	{
		/// <summary>
		/// This is a value type, so a definition read from the dictionary is a copy, and setting
		/// its properties does not change the stored entry.
		/// </summary>
		public struct MonsterDefinition
		{
			private string _strMonsterName;
			private string _strMeshName;
			private float _fSpeedMax;
			private bool _bLighted;
			private float _fSize;
			private string _strAnimationName;
			private float _fOffsetY;
			private int _iRotationType;
			
			
			public string MonsterName
			{
				get{return _strMonsterName;}
				set{_strMonsterName=value;}
			}
			public string MeshName
			{
				get{return _strMeshName;}
				set{_strMeshName=value;}
			}
			public float SpeedMax
			{
				get{return _fSpeedMax;}
				set{_fSpeedMax=value;}
			}
			public bool Lighted
			{
				get{return _bLighted;}
				set{_bLighted=value;}
			}
			public float Size
			{
				get{return _fSize;}
				set{_fSize=value;}
			}
			public string AnimationName
			{
				get{return _strAnimationName;}
				set{_strAnimationName=value;}
			}
			public float OffsetY
			{
				get{return _fOffsetY;}
				set{_fOffsetY=value;}
			}
			public int RotationType
			{
				get{return _iRotationType;}
				set{_iRotationType=value;}
			}
		}
		private Dictionary<string,MonsterDefinition> _lstMonstersDefinition=new Dictionary<string,MonsterDefinition>();
		
		public Dictionary<string,MonsterDefinition> MonstersDefinition
		{
			get{return _lstMonstersDefinition;}
			set{_lstMonstersDefinition=value;}
		}

		public void Initialize()
		{
			XmlDocument monsters=new XmlDocument();
			monsters.Load("monsterlist.xml");
			// "//monster" matches every monster element at any depth in the document.
			XmlNodeList ls=monsters.SelectNodes("//monster");
			foreach(XmlNode node in ls)
			{
				// Each attribute is required: a missing one makes the indexer return null and the
				// following .Value throws.
				string monsterName=node.Attributes["name"].Value;
				// InvariantCulture means "1.5" parses with a dot as the decimal separator on any
				// system locale.
				float speedmax=float.Parse(node.Attributes["speedMax"].Value,CultureInfo.InvariantCulture);
				string meshName=node.Attributes["meshName"].Value;
				// bool.Parse accepts "true" or "false" in any letter case and throws on anything
				// else.
				bool lighted=bool.Parse(node.Attributes["lighted"].Value);
				float size=float.Parse(node.Attributes["size"].Value,CultureInfo.InvariantCulture);
				string animationName=node.Attributes["animationName"].Value;
				float offsety=float.Parse(node.Attributes["offsety"].Value,CultureInfo.InvariantCulture);
				int rotationType=int.Parse(node.Attributes["rotationType"].Value);
				MonsterDefinition def=new MonsterDefinition();
				def.AnimationName=animationName;
				def.Lighted=lighted;
				def.MeshName=meshName;
				def.MonsterName=monsterName;
				def.Size=size;
				def.SpeedMax=speedmax;
				def.OffsetY=offsety;
				def.RotationType=rotationType;
				// Add throws on a duplicate monster name, and any definitions added before that
				// point stay in the dictionary.
				_lstMonstersDefinition.Add(monsterName,def);
				// The returned mesh is discarded; the call is made only so the mesh is loaded and
				// cached now.
				EntitiesModelLoader.GetModel(RTSEngineForm.Engine,meshName);
			}
		}
		public MonstersMaker()
		{
			
		}
	}
}
