/*
 * Places the building held in CurrentBuilding, frame by frame. A right click cancels; otherwise
 * the preview follows the mouse, snapped to whole map coordinates. A left click outside the GUI
 * raises ValidatingConstruction, where any subscriber can set Cancel. If the click is not
 * cancelled and the map allows it, a building of the same class is built there and ConstructionEnd
 * reports it.
 */
using System.Collections.Generic;

using Brume;
using System.ComponentModel;

using RTSEngine.GameLogic;
using RTSEngine.Entities.Static.Buildings;


namespace RTSEngine.GUI
{
    public class BuildManager
    {
        public delegate void ValidatingConstructionHandler(Building pBuilding, CancelEventArgs e);
        public event ValidatingConstructionHandler ValidatingConstruction;

        public delegate void ConstructionInfoHandler(Building pBuilding);
        public event ConstructionInfoHandler ConstructionEnd;

        private Building _currentBuilding;
        public Building CurrentBuilding
        {
            get { return _currentBuilding; }
            set { _currentBuilding = value; }
        }

        public void Update(GameMap pGameMap, GuiManager pGuiManager)
        {
            if (CurrentBuilding == null)
                return;
            if (BrumeMouse.IsRightButtonPressed())
            {
                CancelBuilding();
                return;
            }
            // The casts truncate toward zero, so a mouse point at X 3.7 snaps to 3 and one at -0.4
            // snaps to 0.
            BrumeVector loc = pGameMap.PhysicMap.GetLocationFromMouse(RTSEngineForm.Engine);
            loc.X = (int)(loc.X);
            loc.Z = (int)(loc.Z);
            loc.Y = 0;
            CurrentBuilding.UpdatePreviewPosition(loc);

            if (BrumeMouse.IsLeftButtonPressed() && !pGuiManager.IsMouseInGUI())
            {
                CancelEventArgs cancel = new CancelEventArgs();
                // With no subscriber, nothing cancels the construction.
                if (ValidatingConstruction != null) ValidatingConstruction(CurrentBuilding, cancel);
                if (!cancel.Cancel)
                {
                    BuildTower(pGameMap, loc);
                }
            }
        }

        private void BuildTower(GameMap pGameMap, BrumeVector pLocation)
        {
            // The class name from ToString is passed to TypeInvoker.InvokeConstructor with the
            // location and 0 as arguments. The object built and reported is the one it returns,
            // not the preview. CurrentBuilding stays set, so further clicks can place more.
            string className = _currentBuilding.ToString();

            if (!pGameMap.CanBuild(_currentBuilding, pLocation))
            {
                return;
            }
            Building built = (Building)Utils.TypeInvoker.InvokeConstructor(className, new object[] { pLocation,0 });
            pGameMap.Build(built, pLocation);
            if (ConstructionEnd != null) ConstructionEnd(built);
        }

        /// <summary>
        /// Removes the preview object and clears the selection, which ends placement until a new
        /// CurrentBuilding is set.
        /// </summary>
        public void CancelBuilding()
        {
            if (CurrentBuilding == null) return;
            CurrentBuilding.Remove();
            CurrentBuilding = null;
        }


    }
}
