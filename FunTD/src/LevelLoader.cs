/*
 * Reads the level table from an XML file into a dictionary keyed by level id. Initialize loads the
 * document, parses the attributes of each level element into a Level value and stores it. Callers
 * then look up a wave's monster type, count, life, speed and gold reward by number through Levels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace FunTD
{
    public class LevelLoader
    {
        /// <summary>
        /// Being a struct, a Level read from Levels is a copy, so changing its properties does not
        /// change the stored entry.
        /// </summary>
        public struct Level
        {
            private string _strMonsterType;
            private int _iLevelNumber;
            private int _iMonsterNumber;
            private int _iMonsterLife;
            private float _fMonsterSpeed;
            private int _iGoldGiven;

            public int LevelNumber
            {
                get { return this._iLevelNumber; }
                set { this._iLevelNumber = value; }
            }

            public string MonsterType
            {
                get { return this._strMonsterType; }
                set { this._strMonsterType = value; }
            }

            public int MonsterLife
            {
                get { return this._iMonsterLife; }
                set { this._iMonsterLife = value; }
            }


            public float MonsterSpeed
            {
                get { return this._fMonsterSpeed; }
                set { this._fMonsterSpeed = value; }
            }

            public int MonsterNumber
            {
                get { return this._iMonsterNumber; }
                set { this._iMonsterNumber = value; }
            }

            public int GoldGiven
            {
                get { return this._iGoldGiven; }
                set { this._iGoldGiven = value; }
            }
        }

        /// <summary>
        /// The list of all levels for this game
        /// </summary>
        private Dictionary<int, Level> _lstLevels = new Dictionary<int, Level>();

        public Dictionary<int, Level> Levels
        {
            get { return this._lstLevels; }
        }

        /// <summary>
        /// Initialize our level loader
        /// </summary>
        /// <param name="pFileName">The XML file describing the levels</param>
        public void Initialize(string pFileName)
        {
            // 1. create the XML document
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, external entities and DTDs referenced by the file are not fetched
            // during Load.
            doc.XmlResolver = null;

            // 2. Load the file content
            doc.Load(pFileName);

            // 3. Retrieve the list of all levels and get informations from each
            XmlNodeList levelNodes = doc.SelectNodes("//level");
            // The XPath //level matches level elements at any depth; if there are none, the
            // dictionary stays empty.
            Level level;

            foreach (XmlNode levelNode in levelNodes)
            {
                // 1. Init our level
                level = new Level();

                // A missing attribute makes the indexer return null, so reading Value throws and
                // stops loading, leaving levels already added in place.
                level.MonsterType = levelNode.Attributes["monsterType"].Value;

                // Commas become dots, so "1,5" and "1.5" both parse as 1.5 under the invariant
                // culture.
                level.MonsterSpeed = float.Parse(levelNode.Attributes["speed"].Value.Replace(',', '.'), CultureInfo.InvariantCulture); // to avoid dot/comma problems
                level.MonsterLife = int.Parse(levelNode.Attributes["life"].Value);
                // The id becomes the dictionary key; a second level with the same id makes Add
                // throw ArgumentException.
                level.LevelNumber = int.Parse(levelNode.Attributes["id"].Value);
                level.MonsterNumber = int.Parse(levelNode.Attributes["number"].Value);
                level.GoldGiven = int.Parse(levelNode.Attributes["gold"].Value);

                // Add this level to our list
                this._lstLevels.Add(level.LevelNumber, level);
            }
        }
    }
}
