/*
 * Drives WelreVanFrm by putting the cursor where each synthetic mouse event says it is and
 * invoking the form's non-public handlers through Ui, then checks its private fields, painted
 * pixels, WindowState and Cursor. For native messages the form sends, NativeStderr points file
 * descriptor 2 at a temporary file while an action runs and returns what was written there. The
 * assembly attribute turns off parallel runs, since every test shares the real cursor position and
 * descriptor 2. Some tests show the form; others leave it unshown so that WindowState keeps what
 * the form requests.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZaldeTia.Tests
{
	public class WelreVanFrmTests
	{
		// At the screen's corner, so that every point of the window can take the pointer.
		static WelreVanFrm New()
		{
			WelreVanFrm form = new WelreVanFrm();
			form.StartPosition = FormStartPosition.Manual;
			form.Location = Point.Empty;
			return form;
		}

		/// <summary>
		/// DoEvents runs the messages queued by Show, so handlers triggered by showing have run
		/// before a test reads any state.
		/// </summary>
		static WelreVanFrm Show()
		{
			WelreVanFrm form = New();
			form.Show();
			Application.DoEvents();
			return form;
		}

		// The form reads where the pointer is from the cursor, so each input puts the cursor there first.
		static void Move(WelreVanFrm f, int x, int y, MouseButtons button = MouseButtons.None)
		{
			Cursor.Position = f.PointToScreen(new Point(x, y));
			Ui.Call(f, "WelreVanFrm_MouseMove", f, Ui.Mouse(x, y, button));
		}

		static void Press(WelreVanFrm f, int x, int y)
		{
			Cursor.Position = f.PointToScreen(new Point(x, y));
			Ui.Call(f, "WelreVanFrm_MouseDown", f, Ui.Mouse(x, y));
		}

		static void Click(WelreVanFrm f, int x, int y)
		{
			Press(f, x, y);
			Ui.Call(f, "WelreVanFrm_MouseUp", f, Ui.Mouse(x, y));
		}

		/// <summary>
		/// These libc calls work on raw file descriptors and are used only by NativeStderr.
		/// </summary>
		[DllImport("libc")] static extern int dup(int fd);
		[DllImport("libc")] static extern int dup2(int fd, int fd2);
		[DllImport("libc")] static extern int open(string path, int flags, int mode);
		[DllImport("libc")] static extern int close(int fd);

		// What the user32 stand-in writes to the process's standard error while the action runs.
		static string NativeStderr(Action action)
		{
			string path = Path.GetTempFileName();
			// saved is a copy of the current standard error, so the finally block can put it back
			// even when the action throws.
			int saved = dup(2), file = open(path, 1 | 0x200, 0);
			dup2(file, 2);
			// After dup2, descriptor 2 keeps the file open, so the separate handle is no longer
			// needed.
			close(file);
			try { action(); }
			finally { dup2(saved, 2); close(saved); }
			// The file is read only after descriptor 2 has been restored, when nothing in this
			// method still holds it open.
			return File.ReadAllText(path);
		}

		/// <summary>
		/// The red channel must exceed the blue by more than 60: (255, 200, 0) passes and (0, 0,
		/// 255) fails.
		/// </summary>
		static bool Yellow(Color c) { return c.R > c.B + 60; }

		[Fact]
		public void MainWindowShowsWithInnerPanelAndMeasuredTitle()
		{
			using (WelreVanFrm form = Show())
			{
				Assert.True(form.Visible);
				Assert.Same(form, Ui.Get<PanelCtrl>(form, "pnlContainer").Parent);
				Assert.Equal("MDWorkstation - Accession: 934117", Ui.Get<string>(form, "_displayableTitle"));
				Assert.True(Ui.Get<int>(form, "_titleWidth") > 75);
			}
		}

		[Fact]
		public void DrawsTitleControlBoxAndRoundedOutline()
		{
			using (WelreVanFrm f = Show())
			{
				// close covers columns r-16 to r-7 and rows 4 to 14, because Any stops before
				// Right and Bottom.
				int r = f.Width;
				Rectangle close = Rectangle.FromLTRB(r - 16, 4, r - 6, 15);
				using (Bitmap b = Ui.Paint(f))
				{
					// A new Bitmap starts fully transparent, so a zero alpha at the corner means
					// the rounded outline left it unpainted.
					Assert.Equal(0, b.GetPixel(0, 0).A);
					// ToArgb drops the pixel's Color identity, so Equal compares only the ARGB
					// values.
					Assert.Equal(Color.FromArgb(191, 219, 255), Color.FromArgb(b.GetPixel(f.Width / 2, f.Height / 2).ToArgb()));
					Assert.True(Ui.Any(b, Rectangle.FromLTRB(6, 8, 60, 19), Ui.Dark));
					Assert.True(Ui.Any(b, close, c => c.B > c.R + 60));
					Assert.False(Ui.Any(b, close, Yellow));
				}

				// This point lies inside close, so the hover should turn the button yellow.
				Move(f, r - 10, 10);
				using (Bitmap b = Ui.Paint(f))
					Assert.True(Ui.Any(b, close, Yellow));
			}
		}

		[Fact]
		public void LongTitleIsShortenedAndMeasuredAgainOnResize()
		{
			using (WelreVanFrm f = Show())
			{
				f.Text = new string('W', 200);
				string shown = Ui.Get<string>(f, "_displayableTitle");
				Assert.EndsWith("..", shown);
				Assert.True(shown.Length < 100);

				// The title is measured again on resize, so 300 more pixels should let more
				// characters fit.
				f.Width += 300;
				Assert.True(Ui.Get<string>(f, "_displayableTitle").Length > shown.Length);
			}
		}

		// Until it is shown, the form keeps the state it asks for instead of the state a window
		// manager gives it, which Xvfb has none of.
		[Fact]
		public void ControlBoxMaximizesRestoresMinimizesAndCloses()
		{
			WelreVanFrm f = New();
			// A click 26 pixels from the right edge toggles maximize, and one 42 pixels from it
			// minimizes.
			Click(f, f.Width - 26, 10);
			Assert.Equal(FormWindowState.Maximized, f.WindowState);
			Click(f, f.Width - 26, 10);
			Assert.Equal(FormWindowState.Normal, f.WindowState);
			Click(f, f.Width - 42, 10);
			Assert.Equal(FormWindowState.Minimized, f.WindowState);

			f.WindowState = FormWindowState.Normal;
			f.Show();
			// This click disposes the form, which is why no using block wraps it.
			Click(f, f.Width - 10, 10);
			Assert.True(f.IsDisposed);
		}

		[Fact]
		public void DoubleClickOnTitleTogglesMaximize()
		{
			using (WelreVanFrm f = New())
			{
				Move(f, 100, 10);
				Ui.Call(f, "WelreVanFrm_DoubleClick", f, EventArgs.Empty);
				Assert.Equal(FormWindowState.Maximized, f.WindowState);
				Ui.Call(f, "WelreVanFrm_DoubleClick", f, EventArgs.Empty);
				Assert.Equal(FormWindowState.Normal, f.WindowState);

				// At y=100 the pointer is below the title, so the double click leaves the state
				// alone.
				Move(f, 100, 100);
				Ui.Call(f, "WelreVanFrm_DoubleClick", f, EventArgs.Empty);
				Assert.Equal(FormWindowState.Normal, f.WindowState);
			}
		}

		[Fact]
		public void EdgePressAsksForResizeAndTitleDragForMove()
		{
			using (WelreVanFrm f = Show())
			{
				int w = f.Width, h = f.Height;
				// Each row holds x, y, the expected wParam and the expected cursor, for points 2
				// pixels inside each edge and corner.
				object[,] edges = {
					{ 2, h / 2, 61441, Cursors.SizeWE }, { w - 2, h / 2, 61442, Cursors.SizeWE },
					{ w / 2, 2, 61443, Cursors.SizeNS }, { 2, 2, 61444, Cursors.SizeNWSE },
					{ w - 2, 2, 61445, Cursors.SizeNESW }, { w / 2, h - 2, 61446, Cursors.SizeNS },
					{ 2, h - 2, 61447, Cursors.SizeNESW }, { w - 2, h - 2, 61448, Cursors.SizeNWSE } };
				for (int i = 0; i < edges.GetLength(0); i++)
				{
					int x = (int)edges[i, 0], y = (int)edges[i, 1];
					Move(f, x, y);
					// Hovering alone must set the resize cursor before any press.
					Assert.Same(edges[i, 3], f.Cursor);
					string sent = NativeStderr(() => Press(f, x, y));
					Assert.Contains("SendMessage(msg=274, wParam=" + edges[i, 2] + ", lParam=0)", sent);
				}

				Press(f, 100, 10);
				// A move with the left button held after a press on the title should send message
				// 161 and leave the default cursor.
				string moved = NativeStderr(() => Move(f, 120, 10, MouseButtons.Left));
				Assert.Contains("SendMessage(msg=161, wParam=2, lParam=0)", moved);
				Assert.Same(Cursors.Default, f.Cursor);
			}
		}

		[Fact]
		public void TitleBarAsTabOnlyWhileTheTitleLeavesRoom()
		{
			using (WelreVanFrm f = Show())
			{
				f.Text = "Short";
				f.TitleBarAsTab = true;
				int tab = Ui.Get<int>(f, "_titleWidth");
				using (Bitmap b = Ui.Paint(f))
				{
					// In tab mode only the tab is painted on row 3: 40 pixels right of _titleWidth
					// is transparent, 40 pixels left is opaque.
					Assert.Equal(0, b.GetPixel(tab + 40, 3).A);
					Assert.NotEqual(0, b.GetPixel(tab - 40, 3).A);
				}

				f.Text = new string('W', 200);
				using (Bitmap b = Ui.Paint(f))
					Assert.NotEqual(0, b.GetPixel(f.Width - 40, 3).A);

				f.Text = "Short";
				// With the short title back, a click 10 pixels left of the tab's end must close
				// the form.
				Click(f, tab - 10, 10);
				Assert.True(f.IsDisposed);
			}
		}

		[Fact]
		public void AddedControlsMoveIntoTheInnerPanel()
		{
			using (WelreVanFrm f = New())
			{
				LabelCtrl label = new LabelCtrl();
				PanelCtrl panel = new PanelCtrl { Location = new Point(460, 200), Size = new Size(250, 120) };
				f.Controls.Add(label);
				f.Controls.Add(panel);
				f.Show();
				Application.DoEvents();
				PanelCtrl inner = Ui.Get<PanelCtrl>(f, "pnlContainer");
				Assert.Same(inner, label.Parent);
				// Every added control ends up under the inner panel, so the form holds one child,
				// and a moved panel keeps its bounds.
				Assert.Single(f.Controls);
				Assert.True(f.ClientRectangle.Contains(inner.Bounds), inner.Bounds + " outside " + f.ClientRectangle);
				Assert.Equal(new Rectangle(460, 200, 250, 120), panel.Bounds);
			}
		}
	}
}
