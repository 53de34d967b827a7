using System.Windows.Forms;
using Brume;
using RTSEngine.GameLogic;

namespace RTSEngine.GUI
{
    public class GuiManager
    {
        /* BEGIN properties */
        public BuildManager BuildManager
        {
            get { return buildManager; }
            set { buildManager = value; }
        }

        /* END properties */
        protected BuildManager buildManager = new BuildManager();


        public virtual void Initialize ()
        {
        }

        // Update Brume info for the game map GUI
        public virtual void Update (GameMap pGameMap)
        {
            // The manager passes itself in, so the BuildManager can call back, for example into
            // IsMouseInGUI.
            buildManager.Update(pGameMap, this);
        }

        public bool IsMouseInGUI()
        {
            // The result is false when the cursor's HUD Y exceeds the HUD Y of the row 100 pixels
            // above the window bottom, and true otherwise.
            if ((RTSEngineForm.Engine.HUDY(RTSEngineForm.Engine.WindowMouseY) > RTSEngineForm.Engine.HUDY(RTSEngineForm.Engine.BrumeHeight - 100)))
            {
                return false;
            }
            return true;
        }
    }
}
