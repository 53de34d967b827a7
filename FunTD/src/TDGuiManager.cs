/*
 * Extends the engine's GUI manager with two tower buttons at the bottom of the screen and gold and
 * life readouts. A click cancels any pending placement and hands a new tower to the build manager.
 * Update redraws text and buttons before the base update.
 */
using System;
using System.Collections.Generic;
using RTSEngine.GUI;
using RTSEngine;
using Brume;
using RTSEngine.GameLogic;
using System.Drawing;

namespace FunTD
{
    public class TDGuiManager : GuiManager
    {
        private GuiButton btnMagicalTower;
        private GuiButton btnCanonTower;

        public TDGuiManager()
            : base()
        {
        }

        public override void Initialize()
        {

            // Each button is 64 pixels square with its top 70 pixels above the bottom edge; the
            // second starts at x 110, six pixels past the first's end (40 + 64 = 104).
            btnMagicalTower = new GuiButton("tower", new Rectangle(40,
                RTSEngineForm.Engine.BrumeHeight - 70, 64, 64));
            btnMagicalTower.Click += new EventHandler(btnMagicalTower_Click);

            btnCanonTower = new GuiButton("tower", new Rectangle(110,
                RTSEngineForm.Engine.BrumeHeight - 70, 64, 64));
            btnCanonTower.Click += new EventHandler(btnCanonTower_Click);

            base.Initialize();
        }

        void btnCanonTower_Click(object sender, EventArgs e)
        {
            buildManager.CancelBuilding();
            // The tower is created at a default position, then removed from the world entities;
            // the build manager keeps it as the building being placed.
            TDCanonTower building = new TDCanonTower(default(BrumeVector), 0);
            buildManager.CurrentBuilding = building;
            building.Range.ShowRange();
            RTSEngineForm.Engine.WorldEntitiesManager.Remove(building);
        }

        private void btnMagicalTower_Click(object sender, EventArgs e)
        {
            buildManager.CancelBuilding();
            RTSEngine.Entities.Static.Buildings.Towers.MagicTower building = new RTSEngine.Entities.Static.Buildings.Towers.MagicTower(default(BrumeVector), 0);
            buildManager.CurrentBuilding = building;
            building.Range.ShowRange();
            RTSEngineForm.Engine.WorldEntitiesManager.Remove(building);
        }

        public override void Update(GameMap pGameMap)
        {
            // Messages are cleared and added again every frame, so the readouts show the current
            // gold and life.
            RTSEngineForm.Engine.ArialFont.Reset();
            RTSEngineForm.Engine.ArialFont.AddMsg(RTSEngineForm.Engine.HUDX(10), RTSEngineForm.Engine.HUDY(RTSEngineForm.Engine.BrumeHeight - 150), "gold = " + (RTSEngineForm.Engine as FunTDForm).Player.Gold.ToString());
            RTSEngineForm.Engine.ArialFont.AddMsg(RTSEngineForm.Engine.HUDX(10), RTSEngineForm.Engine.HUDY(RTSEngineForm.Engine.BrumeHeight - 170), "life = " + (RTSEngineForm.Engine as FunTDForm).Player.Life.ToString());
            this.btnMagicalTower.Update();
            this.btnCanonTower.Update();
            base.Update(pGameMap);
        }
    }
}
