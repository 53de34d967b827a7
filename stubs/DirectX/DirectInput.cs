// Stand-in for Managed DirectX 9 (DirectInput): the system keyboard and mouse devices, fed from the
// window given to SetCooperativeLevel. Brume's form overrides its OnKey*/OnMouse* handlers without
// calling base, so its KeyDown/Mouse* events never fire: the device reads the window's input
// messages through an application message filter instead (WinForms Keys -> DirectInput scan codes).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectInput
{
	public static class SystemGuid
	{
		public static readonly Guid Keyboard = new Guid("6f1d2b61-d5a0-11cf-bfc7-444553540000");
		public static readonly Guid Mouse = new Guid("6f1d2b60-d5a0-11cf-bfc7-444553540000");
	}

	[Flags]
	public enum CooperativeLevelFlags
	{
		Exclusive = 1, NonExclusive = 2, Foreground = 4, Background = 8, NoWindowsKey = 16
	}

	/// <summary>DirectInput keyboard scan codes (DIK_*).</summary>
	public enum Key
	{
		Escape = 1, D1, D2, D3, D4, D5, D6, D7, D8, D9, D0, Minus, Equals, BackSpace, Tab,
		Q, W, E, R, T, Y, U, I, O, P, LeftBracket, RightBracket, Return, LeftControl,
		A, S, D, F, G, H, J, K, L, SemiColon, Apostrophe, Grave, LeftShift, BackSlash,
		Z, X, C, V, B, N, M, Comma, Period, Slash, RightShift, Multiply, LeftAlt, Space, CapsLock,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, NumLock, Scroll,
		NumPad7, NumPad8, NumPad9, Subtract, NumPad4, NumPad5, NumPad6, Add,
		NumPad1, NumPad2, NumPad3, NumPad0, Decimal, OEM102 = 86, F11, F12,
		NumPadEnter = 156, RightControl, Divide = 181, SysRq = 183, RightAlt, Pause = 197,
		Home = 199, Up, PageUp, Left = 203, Right = 205, End = 207, Down, PageDown, Insert, Delete,
		LeftWindows = 219, RightWindows, Apps,
		Back = BackSpace, NumPadStar = Multiply, NumPadMinus = Subtract, NumPadPlus = Add,
		NumPadPeriod = Decimal, NumPadSlash = Divide, UpArrow = Up, DownArrow = Down,
		LeftArrow = Left, RightArrow = Right
	}

	public class DeviceProperties
	{
		public int BufferSize { get; set; }
	}

	public class KeyboardState
	{
		private readonly bool[] keys;
		internal KeyboardState(bool[] keys) { this.keys = (bool[])keys.Clone(); }
		public bool this[Key key] { get { return keys[(int)key]; } }
	}

	public struct MouseState
	{
		private byte[] buttons;
		public int X { get; private set; }
		public int Y { get; private set; }
		public int Z { get; private set; }
		internal MouseState(int x, int y, int z, byte[] buttons) : this()
		{
			X = x; Y = y; Z = z; this.buttons = buttons;
		}
		/// <summary>One byte per button (left, right, middle, ...), 0x80 while pressed.</summary>
		public byte[] GetMouseButtons() { return buttons; }
	}

	/// <summary>
	/// Keyboard or mouse. Key and button states follow the window's messages while acquired; the
	/// mouse's X/Y are the cursor's moves and Z the wheel (120 per notch) since the previous read.
	/// </summary>
	public class Device : IDisposable, IMessageFilter
	{
		private static readonly int[] scanCodes = BuildScanCodes();
		private readonly bool[] keys = new bool[256];
		private readonly byte[] buttons = new byte[8];
		private Control control;
		private bool acquired;
		private Point last;
		private int wheel;

		public DeviceProperties Properties { get; private set; }

		public Device(Guid device)
		{
			Properties = new DeviceProperties();
		}

		public void SetCooperativeLevel(IntPtr window, CooperativeLevelFlags flags)
		{
			Dispose(); // drops an earlier window's hooks
			control = Control.FromHandle(window);
			control.LostFocus += OnLostFocus;
			Application.AddMessageFilter(this);
		}

		public void Acquire()
		{
			if (!acquired)
				last = Control.MousePosition;
			acquired = true;
		}

		public void Unacquire()
		{
			acquired = false;
			OnLostFocus(null, null);
		}

		public void Poll() { }

		public KeyboardState GetCurrentKeyboardState() { return new KeyboardState(keys); }

		public MouseState CurrentMouseState
		{
			get
			{
				Point p = acquired ? Control.MousePosition : last;
				MouseState state = new MouseState(p.X - last.X, p.Y - last.Y, wheel, (byte[])buttons.Clone());
				last = p;
				wheel = 0;
				return state;
			}
		}

		public void Dispose()
		{
			Unacquire();
			Application.RemoveMessageFilter(this);
			if (control != null)
				control.LostFocus -= OnLostFocus;
			control = null;
		}

		/// <summary>Records the input messages sent to the window or its children; lets all pass.</summary>
		public bool PreFilterMessage(ref Message m)
		{
			Control target = Control.FromHandle(m.HWnd);
			if (!acquired || target == null || (target != control && !control.Contains(target)))
				return false;
			long wParam = m.WParam.ToInt64();
			if (m.Msg == 0x100 || m.Msg == 0x104 || m.Msg == 0x101 || m.Msg == 0x105) // WM_(SYS)KEYDOWN/UP
				keys[scanCodes[wParam & 0xFF]] = m.Msg == 0x100 || m.Msg == 0x104;
			else if (m.Msg >= 0x201 && m.Msg <= 0x209) // WM_L/R/MBUTTONDOWN, UP, DBLCLK
				buttons[(m.Msg - 0x201) / 3] = (byte)((m.Msg - 0x201) % 3 == 1 ? 0 : 0x80);
			else if (m.Msg == 0x20A) // WM_MOUSEWHEEL
				wheel += (short)(wParam >> 16);
			return false;
		}

		private void OnLostFocus(object sender, EventArgs e)
		{
			Array.Clear(keys, 0, keys.Length);
			Array.Clear(buttons, 0, buttons.Length);
			wheel = 0;
		}

		/// <summary>Virtual-key code (WinForms Keys) to scan code; 0 for keys DirectInput lacks.</summary>
		private static int[] BuildScanCodes()
		{
			int[] codes = new int[256];
			// Same names in both enums: letters, digits, F keys, numpad, arrows, Escape, Space, ...
			foreach (string name in Enum.GetNames(typeof(Key)))
			{
				Keys k;
				if (Enum.TryParse(name, out k))
					codes[(int)k] = (int)Enum.Parse(typeof(Key), name);
			}
			Keys[] others = { Keys.ShiftKey, Keys.LShiftKey, Keys.RShiftKey, Keys.ControlKey, Keys.LControlKey,
				Keys.RControlKey, Keys.Menu, Keys.LMenu, Keys.RMenu, Keys.LWin, Keys.RWin, Keys.PrintScreen,
				Keys.OemMinus, Keys.Oemplus, Keys.OemOpenBrackets, Keys.OemCloseBrackets, Keys.OemSemicolon,
				Keys.OemQuotes, Keys.Oemtilde, Keys.OemPipe, Keys.Oemcomma, Keys.OemPeriod, Keys.OemQuestion,
				Keys.OemBackslash };
			Key[] scans = { Key.LeftShift, Key.LeftShift, Key.RightShift, Key.LeftControl, Key.LeftControl,
				Key.RightControl, Key.LeftAlt, Key.LeftAlt, Key.RightAlt, Key.LeftWindows, Key.RightWindows, Key.SysRq,
				Key.Minus, Key.Equals, Key.LeftBracket, Key.RightBracket, Key.SemiColon,
				Key.Apostrophe, Key.Grave, Key.BackSlash, Key.Comma, Key.Period, Key.Slash,
				Key.OEM102 };
			for (int i = 0; i < others.Length; i++)
				codes[(int)others[i]] = (int)scans[i];
			return codes;
		}
	}
}
