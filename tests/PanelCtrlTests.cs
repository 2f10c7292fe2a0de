/*
 * Tests PanelCtrl's painting, its DisplayRectangle for each group-title placement, hover
 * highlighting, the title button and menu-icon clicks, and how title colours are stored and
 * shaded. Panel builds a 200 × 100 panel, At paints it and reads one pixel, and Same compares
 * colours by ARGB value. Comparing by value matters because Color equality also compares names, so
 * Color.Red would never equal a pixel read from a bitmap.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace ZaldeTia.Tests
{
	public class PanelCtrlTests
	{
		static PanelCtrl Panel()
		{
			PanelCtrl p = new PanelCtrl();
			p.Size = new Size(200, 100);
			return p;
		}

		static Color At(PanelCtrl p, int x, int y)
		{
			// The bitmap is disposed once its one pixel is read; Color is a struct, so the
			// returned value outlives it.
			using (Bitmap b = Ui.Paint(p))
				return b.GetPixel(x, y);
		}

		static bool Same(Color a, Color b) { return a.ToArgb() == b.ToArgb(); }

		[Fact]
		public void PanelDrawsBackgroundBorderShadowGlossAndCorners()
		{
			PanelCtrl p = Panel();
			using (Ui.Host(p))
			{
				// With gloss off and both background colours red, the centre reads plain red. The
				// shadow shows at x 194 on the right edge until the NorthWest corner moves it to x
				// 5.
				p.DisplayGloss = false;
				p.PanelBgColor1 = p.PanelBgColor2 = Color.Red;
				p.PanelDropShadow = Color.Blue;
				Assert.True(Same(Color.Red, At(p, 100, 50)));
				Assert.True(Same(Color.Blue, At(p, 194, 50)));
				Assert.False(Same(Color.Blue, At(p, 5, 50)));

				p.PanelDropShadowCorner = ShadowCorner.NorthWest;
				Assert.True(Same(Color.Blue, At(p, 5, 50)));
				Assert.False(Same(Color.Blue, At(p, 194, 50)));
				// A depth of 15 reads back as 5. A depth of 0 removes the shadow.
				p.PanelDropShadowDepth = 15;
				Assert.Equal(5, p.PanelDropShadowDepth);
				p.PanelDropShadowDepth = 0;
				Assert.False(Same(Color.Blue, At(p, 5, 50)));

				// A radius of 100 reads back as 3. A radius of 20 leaves the corner pixel at (3,
				// 3) transparent, and 0 fills it again.
				p.PanelCornerRadius = 100;
				Assert.Equal(3, p.PanelCornerRadius);
				p.PanelCornerRadius = 20;
				Assert.Equal(0, At(p, 3, 3).A);
				p.PanelCornerRadius = 0;
				Assert.NotEqual(0, At(p, 3, 3).A);

				// Without gloss the top band has no green; gloss lightens it. With
				// DisplayBackground off the centre is transparent.
				Assert.Equal(0, At(p, 100, 10).G);
				p.DisplayGloss = true;
				Assert.True(At(p, 100, 10).G > 10);
				p.DisplayBackground = false;
				Assert.Equal(0, At(p, 100, 50).A);
			}
		}

		[Fact]
		public void DisplayRectangleLeavesRoomForTheTitle()
		{
			PanelCtrl p = Panel();
			// Without a title the content area is inset 6 px on each side. A title on top or at
			// the bottom takes another 14 px from that edge, while SideBarLeft leaves the
			// rectangle unchanged.
			Assert.Equal(Rectangle.FromLTRB(6, 6, 194, 94), p.DisplayRectangle);
			p.GroupTitle = "Title";
			Assert.Equal(Rectangle.FromLTRB(6, 20, 194, 94), p.DisplayRectangle);
			p.GroupTitleDisplayType = GroupTitleType.BottomBar;
			Assert.Equal(Rectangle.FromLTRB(6, 6, 194, 80), p.DisplayRectangle);
			p.GroupTitleDisplayType = GroupTitleType.SideBarLeft;
			Assert.Equal(Rectangle.FromLTRB(6, 6, 194, 94), p.DisplayRectangle);
		}

		[Fact]
		public void HighlightOnHoverFillsThePanelWhileTheMouseIsOver()
		{
			PanelCtrl p = Panel();
			using (Ui.Host(p))
			{
				p.DisplayGloss = false;
				p.PanelBgColor1 = p.PanelBgColor2 = Color.Red;
				p.HighlightOnHover = true;
				// Entering repaints the centre in a colour other than red, and leaving restores
				// red.
				Ui.Call(p, "OnMouseEnter", EventArgs.Empty);
				Assert.False(Same(Color.Red, At(p, 100, 50)));

				Cursor.Position = new Point(0, 0);
				Ui.Call(p, "OnMouseLeave", EventArgs.Empty);
				Assert.True(Same(Color.Red, At(p, 100, 50)));
			}
		}

		[Fact]
		public void GroupTitleLooksAndClicksInEachPlace()
		{
			PanelCtrl p = Panel();
			using (Ui.Host(p))
			{
				Point clicked = Point.Empty, menu = Point.Empty;
				p.GroupTitleClick += (o, x, y) => clicked = new Point(x, y);
				p.GroupTitleContextualMenuIconClick += (o, e) => menu = e.Location;
				p.GroupTitle = "Title";
				Assert.True(Ui.Any(Ui.Paint(p), Rectangle.FromLTRB(5, 1, 55, 17), Ui.Dark));

				// Before GroupTitleHighlightOnHover is set, a click on the title raises no
				// GroupTitleClick.
				Ui.Call(p, "OnMouseDown", Ui.Mouse(20, 8));
				Ui.Call(p, "OnMouseUp", Ui.Mouse(20, 8));
				Assert.Equal(Point.Empty, clicked);

				// Once it is set, hover and press move _groupTitleButtonState through Selected and
				// Pressed. The click then reports (6, 17), not the mouse point (20, 8).
				p.GroupTitleHighlightOnHover = true;
				Ui.Call(p, "OnMouseMove", Ui.Mouse(20, 8, MouseButtons.None));
				Assert.Equal(ButtonState.Selected, Ui.Get<ButtonState>(p, "_groupTitleButtonState"));
				Assert.True(Ui.Any(Ui.Paint(p), Rectangle.FromLTRB(5, 1, 55, 17), c => c.R > 240 && c.B < 150));
				Ui.Call(p, "OnMouseDown", Ui.Mouse(20, 8));
				Assert.Equal(ButtonState.Pressed, Ui.Get<ButtonState>(p, "_groupTitleButtonState"));
				Ui.Call(p, "OnMouseUp", Ui.Mouse(20, 8));
				Assert.Equal(new Point(6, 17), clicked);

				// The menu icon sits to the right of the title at x 62. Hovering it puts the title
				// button back to Normal, and its click reports the same (6, 17).
				p.GroupTitleContextMenuIcon = true;
				Ui.Call(p, "OnMouseMove", Ui.Mouse(62, 8, MouseButtons.None));
				Assert.Equal(ButtonState.Selected, Ui.Get<ButtonState>(p, "_groupTitleContextMenuIconState"));
				Assert.Equal(ButtonState.Normal, Ui.Get<ButtonState>(p, "_groupTitleButtonState"));
				Ui.Call(p, "OnMouseDown", Ui.Mouse(62, 8));
				Ui.Call(p, "OnMouseUp", Ui.Mouse(62, 8));
				Assert.Equal(new Point(6, 17), menu);

				// With the title shadow in the NorthWest corner, the reported point moves down to
				// (6, 22).
				p.GroupTitlePanelDropShadowCorner = ShadowCorner.NorthWest;
				Ui.Call(p, "OnMouseDown", Ui.Mouse(20, 10));
				Ui.Call(p, "OnMouseUp", Ui.Mouse(20, 10));
				Assert.Equal(new Point(6, 22), clicked);

				// x 90 lies past the fixed title width, so no click is reported.
				// GroupTitleAutoSize widens the title until it does.
				p.GroupTitle = "A much longer group title";
				clicked = Point.Empty;
				Ui.Call(p, "OnMouseDown", Ui.Mouse(90, 10));
				Ui.Call(p, "OnMouseUp", Ui.Mouse(90, 10));
				Assert.Equal(Point.Empty, clicked);
				p.GroupTitleAutoSize = true;
				Ui.Call(p, "OnMouseDown", Ui.Mouse(90, 10));
				Ui.Call(p, "OnMouseUp", Ui.Mouse(90, 10));
				Assert.Equal(new Point(6, 22), clicked);

				// In each bar placement, a press inside the bar sets the menu-icon state to
				// Pressed, and the click reports the press point itself.
				Point[] bars = { new Point(50, 85), new Point(5, 50), new Point(185, 50) };
				GroupTitleType[] types = { GroupTitleType.BottomBar, GroupTitleType.SideBarLeft, GroupTitleType.SideBarRight };
				for (int i = 0; i < bars.Length; i++)
				{
					p.GroupTitleDisplayType = types[i];
					Ui.Call(p, "OnMouseDown", Ui.Mouse(bars[i].X, bars[i].Y));
					Assert.Equal(ButtonState.Pressed, Ui.Get<ButtonState>(p, "_groupTitleContextMenuIconState"));
					Ui.Call(p, "OnMouseUp", Ui.Mouse(bars[i].X, bars[i].Y));
					Assert.Equal(bars[i], clicked);
					Ui.Paint(p).Dispose();
				}
			}
		}

		[Fact]
		public void GroupTitleColorsReadBackUnchangedAndShadeByTheirOffsets()
		{
			PanelCtrl p = Panel();
			// The last colour has alpha 12, so the read-back check covers alpha too.
			Color[] colors = { Color.FromArgb(151, 184, 198), Color.FromArgb(247, 100, 0), Color.FromArgb(224, 228, 232), Color.FromArgb(12, 200, 90, 7) };
			foreach (Color c in colors)
			{
				p.GroupTitleColorNormal = p.GroupTitleColorSelected = p.GroupTitleColorPressed = c;
				p.GroupTitleColorDisabled = p.GroupTitleColorChecked = p.GroupTitleColorCheckedSelected = c;
				Assert.Equal(new[] { c, c, c, c, c, c }, new[] { p.GroupTitleColorNormal, p.GroupTitleColorSelected, p.GroupTitleColorPressed,
					p.GroupTitleColorDisabled, p.GroupTitleColorChecked, p.GroupTitleColorCheckedSelected });
			}

			// The selected colour is shaded into a bright glossy north (brightness about 0.81) and
			// a dark outer border (about 0.19). The centre keeps green above blue.
			p.GroupTitleColorSelected = Color.FromArgb(255, 0, 10);
			Assert.InRange(Ui.Get<Color>(p, "_buttonSelectedGlossyNorth").GetBrightness(), 0.8f, 0.82f);
			Assert.InRange(Ui.Get<Color>(p, "_buttonSelectedBorderOut").GetBrightness(), 0.18f, 0.2f);
			Color center = Ui.Get<Color>(p, "_buttonSelectedBgCenter");
			Assert.True(center.G > center.B);
			// ListBoxCtrl's disabled scroll-button border comes out an exact grey.
			Color grey = Ui.Get<Color>(new ListBoxCtrl(), "_scrollColorButtonsBorderDisabled");
			Assert.True(grey.R == grey.G && grey.G == grey.B);
		}
	}
}
