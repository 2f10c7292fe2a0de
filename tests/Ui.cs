using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace ZaldeTia.Tests
{
	/// <summary>
	/// Reaches the controls' own non-public state and handlers, and paints a control into a bitmap.
	/// </summary>
	static class Ui
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public static T Get<T>(object o, string field)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, All | BindingFlags.DeclaredOnly);
				if (f != null)
					return (T)f.GetValue(o);
			}
			throw new MissingFieldException(field);
		}

		public static object Call(object o, string method, params object[] args)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(All | BindingFlags.DeclaredOnly))
					if (m.Name == method && m.GetParameters().Length == args.Length)
						return m.Invoke(o, args);
			throw new MissingMethodException(method);
		}

		public static MouseEventArgs Mouse(int x, int y, MouseButtons button = MouseButtons.Left, int delta = 0)
		{
			return new MouseEventArgs(button, 1, x, y, delta);
		}

		public static Form Host(Control c)
		{
			Form f = new Form();
			f.ClientSize = new Size(c.Right + 20, c.Bottom + 20);
			f.Controls.Add(c);
			f.Show();
			Application.DoEvents();
			return f;
		}

		public static Bitmap Paint(Control c)
		{
			Bitmap b = new Bitmap(c.Width, c.Height);
			using (Graphics g = Graphics.FromImage(b))
				Call(c, "OnPaint", new PaintEventArgs(g, c.ClientRectangle));
			return b;
		}

		/// <summary>
		/// True when some pixel of the area passes the test.
		/// </summary>
		public static bool Any(Bitmap b, Rectangle area, Func<Color, bool> test)
		{
			for (int x = Math.Max(area.Left, 0); x < Math.Min(area.Right, b.Width); x++)
				for (int y = Math.Max(area.Top, 0); y < Math.Min(area.Bottom, b.Height); y++)
					if (test(b.GetPixel(x, y)))
						return true;
			return false;
		}

		/// <summary>
		/// Presses or releases a real key on the form, such as "keydown ctrl", so that the modifier
		/// keys the controls read are really held.
		/// </summary>
		public static void Key(Form form, string action, Keys modifiers)
		{
			Process.Start("xdotool", "windowfocus " + form.Handle).WaitForExit();
			Process.Start("xdotool", action).WaitForExit();
			// Lets the X server answer, for at most two seconds.
			for (int i = 0; i < 100 && Control.ModifierKeys != modifiers; i++)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		public static bool Dark(Color c)
		{
			return c.A > 100 && c.R + c.G + c.B < 300;
		}
	}
}
