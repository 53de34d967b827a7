/*
 * Represents one map tile: grid coordinates, a height value and a lit, textured square model. The
 * model's mesh and texture come from MapTexturesAndModelsManager by numeric id and map type. The
 * constructor builds the model without positioning it, so Initialize must be called to place it,
 * and Remove takes the model out of the engine. GetTextureIndex recovers a numeric id from the
 * trailing digits of a texture file name.
 */
using Brume;
using RTSEngine.Entities;

namespace RTSEngine
{
    public class Tile
    {
        public const float SIZE = 1.0f;

        private int _yLocation;
        private int _xLocation;

        public int XLocation
        {
            get { return _xLocation; }
        }
        public int YLocation
        {
            get { return _yLocation; }
        }

        private int _iHeight;
        public int Height
        {
            get { return _iHeight; }
            set { _iHeight = value; }
        }

        private BrumeTexture _oTexture;
        public BrumeTexture Texture
        {
            get { return _oTexture; }
            set { _oTexture = value; }
        }

        private BrumeLightedObject _oModel;
        public BrumeLightedObject Model
        {
            get { return _oModel; }
            set { _oModel = value; }
        }

        private string _strMapType;

        private int _iIndexModel;

        public int IndexModel
        {
            get { return _iIndexModel; }
        }

        private int _iIndexTexture;

        /// <summary>
        /// Setting this swaps the model's texture at once, but the Texture property keeps returning
        /// the texture picked in the constructor.
        /// </summary>
        public int IndexTexture
        {
            get { return _iIndexTexture; }
            set
            {
                _iIndexTexture = value;
                _oModel.RenderStates.Texture[0] = MapTexturesAndModelsManager.GetTextureFromId(value, _strMapType);
            }
        }

        public Tile(Brume.Brume pBrume, int pModelType, int pTexture, string pMapType, int x, int y)
        {
            _xLocation = x;
            _yLocation = y;
            _iIndexModel = pModelType;
            _iIndexTexture = pTexture;
            _strMapType = pMapType;
            _oTexture = MapTexturesAndModelsManager.GetTextureFromId(pTexture, pMapType);
            BrumeSquareMeshTextured oTileModel = MapTexturesAndModelsManager.GetModelFromId(pModelType);
            _oModel = new BrumeLightedObject(pBrume, "tile");
            _oModel.Mesh = oTileModel;
            _oModel.RenderStates.Texture[0] = _oTexture;
            _oModel.RenderStates.Lighted = true;
            _oModel.Orient(new BrumeVector(0, -1, 0), new BrumeVector(0, 0, 1));
            _oModel.Size = SIZE;
            // Both color arguments are the diffuse color, combined with an add operation.
            _oModel.RenderStates.TextureStates[0].ColorArg1 = BrumeTextureParams.ARG_DIFFUSE;
            _oModel.RenderStates.TextureStates[0].ColorArg2 = BrumeTextureParams.ARG_DIFFUSE;
            _oModel.RenderStates.TextureStates[0].ColorOperation = BrumeTextureParams.OP_ADD;
            _oModel.AddBoundingBox(new BrumeBoundingBox(new BrumeVector(-1, -1, 0), new BrumeVector(1, 1, 0)));
        }

        /// <summary>
        /// Grid X maps to world X and grid Y to world Z, each scaled by SIZE, at height 0, so tile
        /// (3, 2) lands at (3, 0, 2).
        /// </summary>
        public void Initialize(int pX, int pY)
        {
            _oModel.Pos = new BrumeVector(pX * Tile.SIZE, 0, pY * Tile.SIZE);
        }

        /// <summary>
        /// Scans back from the end of the name, without its extension, for the last character
        /// outside codes 48 to 57 (the digits 0 to 9) and parses what follows it. grass12.png gives
        /// 12 and 42.jpg gives 42. A name with no trailing digits leaves an empty string, which
        /// int.Parse rejects, so the result is -1.
        /// </summary>
        public static int GetTextureIndex(string filename)
        {
            filename = System.IO.Path.GetFileNameWithoutExtension(filename);
            int startindex = -1;
            for (int i = filename.Length - 1; i >= 0; i--)
            {
                int x = filename[i];
                if (x < 48 || x > 57)
                {
                    startindex = i;
                    break;
                }
            }
            filename = filename.Substring(startindex + 1);
            try
            {
                return int.Parse(filename);
            }
            catch
            {
                return -1;
            }
        }

        public void Remove(Brume.Brume pBrume)
        {
            pBrume.RemoveObject(_oModel);
        }
    }
}
