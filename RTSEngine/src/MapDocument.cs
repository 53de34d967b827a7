/*
 * Reads a map from an XML file in the maps folder into a PhysicMap with its tile grid and
 * entities, and writes a PhysicMap back in the same layout. File paths are plain concatenation of
 * MapsFolder, map name and .xml, so the folder must end with a separator, as the default does.
 * Tiles are read row by row and saved in the same order, so a save followed by a load keeps each
 * tile's position.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using System.IO;
using RTSEngine.Utils;
using RTSEngine.IA.Pathfinding;
using RTSEngine.Entities;
using Brume;

namespace RTSEngine
{
	public class MapDocument
	{
		private string _strMapsFolder;
		private Brume.Brume _oBrume;
		private string DefaultMapsFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"Maps")+Path.DirectorySeparatorChar;

		public string MapsFolder
		{
			get
			{
				return _strMapsFolder;
			}
			set
			{
				_strMapsFolder = value;
			}
		}

		public MapDocument(Brume.Brume pBrume)
		{
			_oBrume = pBrume;
			_strMapsFolder = DefaultMapsFolder;
		}

		public PhysicMap GetPhysicMap(string pMapName)
		{
			// make sure the managers singleton is initialized
			MapTexturesAndModelsManager.GetInstance().Initialize(_oBrume);

			XmlDocument doc = new XmlDocument();
			doc.Load(_strMapsFolder+pMapName+".xml");
			XmlNode node = doc.SelectSingleNode("//physicmap");
            string mapType = node.Attributes["type"].Value;
			// The declared size sets the array bounds: a line with more tiles than the width, or
			// more lines than the height, throws IndexOutOfRangeException, while fewer leave cells
			// null.
			int iWidth = int.Parse(node.Attributes["width"].Value);
			int iHeight = int.Parse(node.Attributes["height"].Value);
			XmlNodeList lstLines = doc.SelectNodes("//physicmap/lines/line");
               		
			Tile[,] map = new Tile[iWidth,iHeight];
			// now we go through each row and column and initialize all the cell in our field
			int j = 0;

			foreach(XmlNode line in lstLines)
			{
				XmlNodeList lstTiles = line.SelectNodes("tile");
				int i=0;
				foreach(XmlNode xmlNodeTile in lstTiles)
				{
					// Each line element is row j and each tile element column i, so the grid is
					// indexed [x, y]; Initialize runs right after construction with the same
					// coordinates.
					map[i,j] = GetTileFromNode(xmlNodeTile,mapType,i,j);
					map[i,j].Initialize(i,j);
					i++;
				}
				j++;
			}
			PhysicMap oPhysicMap = new  PhysicMap(pMapName,mapType,iWidth,iHeight,map);
			// Entities are created after the PhysicMap exists because each constructor receives
			// it.
			CreateEntities(doc.SelectNodes("//physicmap/entities/entity"),oPhysicMap);
			return oPhysicMap;

		}

		private Tile GetTileFromNode(XmlNode pNode, string pMapType, int x, int y)
		{
			int iTextureIndex = int.Parse(pNode.Attributes["texture"].Value);
			int iModelIndex = int.Parse(pNode.Attributes["model"].Value);

			return new Tile(_oBrume,iModelIndex,iTextureIndex,pMapType,x,y);
		}

        private void CreateEntities(XmlNodeList pLstEntities, PhysicMap pMap)
		{
			foreach(XmlNode entity in pLstEntities)
			{
				String strType = entity.Attributes["type"].Value;
				// SaveMap writes with ToString in the current culture: a comma decimal separator
				// becomes '.', read the same in every culture.
				float fX = float.Parse(entity.Attributes["locationX"].Value.Replace(',','.'),System.Globalization.CultureInfo.InvariantCulture);
				float fY = float.Parse(entity.Attributes["locationY"].Value.Replace(',','.'),System.Globalization.CultureInfo.InvariantCulture);
				float fZ = float.Parse(entity.Attributes["locationZ"].Value.Replace(',','.'),System.Globalization.CultureInfo.InvariantCulture);
				// strType must be a type name TypeInvoker can resolve, as SaveMap writes it with
				// GetType().ToString(); the constructor is given the Brume instance, the map and
				// the parsed position.
				Entities.MapEntity oMapEntity = (Entities.MapEntity) TypeInvoker.InvokeConstructor(strType, new object[] {_oBrume, pMap, new BrumeVector(fX, fY, fZ)});
			}
		}

		public void SaveMap(PhysicMap pMap)
		{
			// An existing file with this name is overwritten.
			XmlTextWriter textWriter = new XmlTextWriter(_strMapsFolder+pMap.MapName+".xml",Encoding.Default);

			textWriter.WriteStartDocument();
	
			textWriter.WriteStartElement("map");
			textWriter.WriteStartElement("physicmap");
            textWriter.WriteAttributeString("type", pMap.MapType);
			textWriter.WriteAttributeString("width",pMap.Width.ToString());
			textWriter.WriteAttributeString("height",pMap.Height.ToString());
			textWriter.WriteStartElement("lines");

			// Rows outer and columns inner, matching the loader's line and tile order; texture and
			// model indices are the only per-tile data saved.
			for(int j = 0; j < pMap.Height; j++)
			{
				textWriter.WriteStartElement("line");
				for(int i = 0; i < pMap.Width; i++)
				{
					textWriter.WriteStartElement("tile");
					textWriter.WriteAttributeString("texture",pMap.Map[i,j].IndexTexture.ToString());
					textWriter.WriteAttributeString("model",pMap.Map[i,j].IndexModel.ToString());
					textWriter.WriteEndElement();
				}
				textWriter.WriteEndElement();
			}
			textWriter.WriteEndElement();

			textWriter.WriteStartElement("entities");
			foreach(MapEntity oEntity in pMap.Entities)
			{
				textWriter.WriteStartElement("entity");
				textWriter.WriteAttributeString("type",oEntity.GetType().ToString());
				textWriter.WriteAttributeString("locationX",oEntity.GetPosition().X.ToString());
				textWriter.WriteAttributeString("locationY",oEntity.GetPosition().Y.ToString());
				textWriter.WriteAttributeString("locationZ",oEntity.GetPosition().Z.ToString());
				textWriter.WriteEndElement();
			}
			textWriter.WriteEndElement();

			textWriter.WriteEndElement();
			textWriter.WriteEndElement();

			textWriter.WriteEndDocument();
			
			textWriter.Flush();
			textWriter.Close();
		}
	}
}
