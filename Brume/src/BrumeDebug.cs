using System;
using System.Windows.Forms;

namespace Brume
{
	/// <summary>
	/// Debug console drawn over the scene with the debug font: frames per second, drawn faces
	/// and vertices, objects and the mouse. F1 shows or hides it; the SysRq key saves a
	/// screenshot.
	/// </summary>
	public class BrumeDebug
	{
		private Brume brume;
		/// <summary> Whether the console is shown. </summary>
		public bool Visible;
		private bool active = true;
		private int mouseX, mouseY, mouseWheel;
		private MouseButtons mouseButtons;

		public BrumeDebug(Brume brume)
		{
			this.brume = brume;
		}

		/// <summary>
		/// The console draws the debug font itself, on top of everything, so the internal
		/// renderer is told to skip it.
		/// </summary>
		public void InitDebugConsole()
		{
			brume.DebugFont.ForcedVisibility = true;
			brume.DebugFont.ForcedVisibilityState = false;
			ResetDebugConsole();
		}

		/// <summary>
		/// Clears the console's text, for example after the device was reset.
		/// </summary>
		public void ResetDebugConsole()
		{
			brume.DebugFont.Reset();
		}

		/// <summary>
		/// Writes this frame's figures; the statistics are those of the previous frame.
		/// </summary>
		public void Move(float fElapsedTime)
		{
			brume.DebugFont.Reset();
			if (!Visible)
				return;
			brume.DebugFont.AddMsg(brume.HUDX(10), brume.HUDY(10),
				"FPS = " + brume.FPS + (active ? "" : " (inactive)") +
				"\nfaces = " + brume.CurrentStatistics.nbrFaces +
				"\nvertices = " + brume.CurrentStatistics.nbrVertices +
				"\nobjects = " + brume.GetNbrObjects() +
				"\nmouse = " + mouseX + "," + mouseY + " " + mouseButtons + " " + mouseWheel);
		}

		public void Render(float fElapsedTime)
		{
			if (!Visible)
				return;
			brume.ComputeObjectStates(brume.DebugFont);
			brume.DebugFont.Render();
		}

		/// <summary>
		/// Saves the back buffer as name_yyyyMMdd_HHmmss_fff.jpg in the working folder.
		/// </summary>
		public void TakeScreenShot(string name)
		{
			string filename = name + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".jpg";
			brume.GraphicApi.SaveBackBufferToJPG(filename);
			if (BrumeLog.isInfo)
				BrumeLog.info(this, "Screenshot saved to " + filename);
		}

		public void EvtActivated(EventArgs e)
		{
			active = true;
		}

		public void EvtDeactivate(EventArgs e)
		{
			active = false;
		}

		public void EvtMouseMove(MouseEventArgs e)
		{
			mouseX = e.X;
			mouseY = e.Y;
		}

		public void EvtMouseDown(MouseEventArgs e)
		{
			mouseButtons |= e.Button;
		}

		public void EvtMouseUp(MouseEventArgs e)
		{
			mouseButtons &= ~e.Button;
		}

		public void EvtMouseDoubleClick(MouseEventArgs e)
		{
			mouseX = e.X;
			mouseY = e.Y;
		}

		public void EvtMouseWheel(MouseEventArgs e)
		{
			mouseWheel += e.Delta;
		}

		public void EvtKeyDown(KeyEventArgs e)
		{
		}

		/// <summary>
		/// F1 toggles the console on release, so a held key does not repeat the toggle.
		/// </summary>
		public void EvtKeyUp(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
				Visible = !Visible;
		}
	}
}
