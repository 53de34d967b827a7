using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// Starts a game through its own Main, as the README's start command does, and lets a test look
	/// at the running form between frames: onFrame runs on each idle turn after the engine started,
	/// with the frame count, and returns false to close the window (as Escape does).
	/// </summary>
	static class GameRunner
	{
		public static void Run(string assembly, string mainType, Func<Brume.Brume, int, bool> onFrame, int maxFrames = 2000)
		{
			Type type = Assembly.Load(assembly).GetType(mainType);
			Run(() => type.GetMethod("Main", BindingFlags.Public | BindingFlags.Static).Invoke(null, null), onFrame, maxFrames);
		}

		/// <summary> The same for a game that start runs (a test game's Play). </summary>
		public static void Run(Action start, Func<Brume.Brume, int, bool> onFrame, int maxFrames = 2000)
		{
			int frame = 0;
			bool closing = false;
			Exception failure = null;
			EventHandler idle = (s, e) =>
			{
				if (closing || Application.OpenForms.Count == 0)
					return;
				Brume.Brume game = Application.OpenForms[0] as Brume.Brume;
				if (game == null || Application.OpenForms.Count > 1)
				{
					// The engine's error box: close it so its exception reaches the test.
					Application.OpenForms[Application.OpenForms.Count - 1].Close();
					return;
				}
				if (!game.EngineStarted)
					return;
				frame++;
				bool goOn = false;
				try
				{
					goOn = onFrame(game, frame);
				}
				catch (Exception e2)
				{
					// A failed check closes the game as Escape does and is rethrown after it: an exception
					// through the engine's Application.Run would stop the next game's loop before its first frame.
					failure = e2;
				}
				if (!goOn || frame >= maxFrames)
				{
					closing = true;
					game.Close();
				}
			};
			Application.Idle += idle;
			try
			{
				start();
			}
			finally
			{
				Application.Idle -= idle;
			}
			if (failure != null)
				ExceptionDispatchInfo.Capture(failure).Throw();
			Assert.True(closing, "the game stopped before the test closed it");
		}

		/// <summary> Reads a field of an object through reflection (the games keep their state private). </summary>
		public static object Field(object o, string name)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null)
					return f.GetValue(o);
			}
			throw new MissingFieldException(o.GetType().Name, name);
		}

		/// <summary> Posts a key press or release to the game window's message queue, as the keyboard does. </summary>
		public static void Key(Form form, Keys key, bool down)
		{
			Post(form, down ? 0x100 : 0x101, (IntPtr)key, IntPtr.Zero);
		}

		/// <summary> Posts a window message (WM_*) through Mono's message queue. </summary>
		public static void Post(Control control, int msg, IntPtr wParam, IntPtr lParam)
		{
			Assembly forms = typeof(Control).Assembly;
			Type xplat = forms.GetType("System.Windows.Forms.XplatUI");
			object message = Enum.ToObject(forms.GetType("System.Windows.Forms.Msg"), msg);
			xplat.GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null,
				new Type[] { typeof(IntPtr), message.GetType(), typeof(IntPtr), typeof(IntPtr) }, null)
				.Invoke(null, new object[] { control.Handle, message, wParam, lParam });
		}
	}
}
