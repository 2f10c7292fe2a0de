/*
 * Tests LabelCtrl, CheckBoxCtrl, CheckedListBoxCtrl, SliderCtrl and WaitCircle through painted
 * pixels, public properties, raised events and named private fields. Red and FirstColumn pick out
 * pixels in a painted bitmap, and WedgeAlphas maps each wedge of a WaitCircle to the alpha painted
 * inside it. Each test hosts its control in a using block and then feeds input by naming the
 * control's OnMouse… handlers or its timer_Tick.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ZaldeTia.Tests
{
	public class SmallControlsTests
	{
		/// <summary>
		/// Matches the red shadow colour used below and rejects dark text and transparent pixels.
		/// </summary>
		static bool Red(Color c) { return c.A > 50 && c.R > 150 && c.G < 100; }

		// The leftmost column that holds any paint.
		static int FirstColumn(Bitmap b)
		{
			// Scans one-pixel-wide strips from the left and returns -1 for a bitmap with nothing
			// painted.
			for (int x = 0; x < b.Width; x++)
				if (Ui.Any(b, new Rectangle(x, 0, 1, b.Height), c => c.A > 50))
					return x;
			return -1;
		}

		[Fact]
		public void LabelDrawsLinesAlignmentStylesAndBorderAndFitsTheText()
		{
			LabelCtrl l = new LabelCtrl();
			l.Size = new Size(200, 60);
			using (Ui.Host(l))
			{
				// "\\n" is a literal backslash followed by n, not a newline, and the label splits
				// its lines on it, as the two bands checked below show.
				l.TextLabel = "Top\\nBottom";
				l.TextAlignment = ContentAlignment.TopLeft;
				using (Bitmap b = Ui.Paint(l))
				{
					Assert.True(Ui.Any(b, new Rectangle(0, 0, 60, 12), Ui.Dark));
					Assert.True(Ui.Any(b, new Rectangle(0, 16, 60, 12), Ui.Dark));
				}

				l.TextLabel = "Right";
				l.TextAlignment = ContentAlignment.MiddleRight;
				using (Bitmap b = Ui.Paint(l))
				{
					// With MiddleRight alignment nothing dark appears in the left half.
					Assert.False(Ui.Any(b, new Rectangle(0, 0, 100, 60), Ui.Dark));
					Assert.True(Ui.Any(b, new Rectangle(100, 0, 100, 60), Ui.Dark));
				}

				l.TextAlignment = ContentAlignment.MiddleLeft;
				// A shadow colour alone paints nothing red. Raised paints red away from the
				// leftmost painted column, and DropShadow paints red in it.
				l.ForeColorShadow = Color.Red;
				using (Bitmap b = Ui.Paint(l))
					Assert.False(Ui.Any(b, l.ClientRectangle, Red));
				l.FontStyle = FontStyle.Raised;
				using (Bitmap b = Ui.Paint(l))
				{
					Assert.True(Ui.Any(b, l.ClientRectangle, Red));
					Assert.False(Ui.Any(b, new Rectangle(FirstColumn(b), 0, 1, 60), Red));
				}
				l.FontStyle = FontStyle.DropShadow;
				using (Bitmap b = Ui.Paint(l))
					Assert.True(Ui.Any(b, new Rectangle(FirstColumn(b), 0, 1, 60), Red));

				l.FontStyle = FontStyle.Normal;
				// With rounded corners the pixel at (1, 1) is not the dark border colour. Square
				// corners paint it in ColorBorderDark.
				l.BorderSunken = true;
				l.ColorBorderDark = Color.Blue;
				using (Bitmap b = Ui.Paint(l))
					Assert.NotEqual(Color.Blue.ToArgb(), b.GetPixel(1, 1).ToArgb());
				l.BorderRoundedCorners = false;
				using (Bitmap b = Ui.Paint(l))
					Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(1, 1).ToArgb());

				// AutoSize shrinks the label to fit the text. A second line of the same width
				// raises only the height. With AutoSizeWidthOnly a longer text widens the label
				// and keeps the height at 50.
				l.AutoSize = true;
				Ui.Paint(l).Dispose();
				Size fitted = l.Size;
				Assert.True(fitted.Width < 100 && fitted.Height < 40);
				l.TextLabel = "Right\\nRight";
				Ui.Paint(l).Dispose();
				Assert.Equal(fitted.Width, l.Width);
				Assert.True(l.Height > fitted.Height + 10);
				l.TextLabel = "A much longer text";
				l.AutoSizeWidthOnly = true;
				l.Height = 50;
				Ui.Paint(l).Dispose();
				Assert.True(l.Width > fitted.Width);
				Assert.Equal(50, l.Height);
			}
		}

		[Fact]
		public void CheckBoxTogglesOnClicksWhereAllowedAndRefusesBadSizes()
		{
			CheckBoxCtrl c = new CheckBoxCtrl();
			using (Ui.Host(c))
			{
				int changes = 0;
				c.CheckedChanged += o => changes++;
				// (Height - 12) / 2 is the top of a 12-px box, so adding 6 gives its vertical
				// centre.
				int middle = (c.Height - 12) / 2 + 6;

				// While the whole control is checkable, a left click anywhere toggles it and a
				// right click does nothing.
				Ui.Call(c, "OnMouseClick", Ui.Mouse(100, middle));
				Assert.True(c.Checked);
				Ui.Call(c, "OnMouseClick", Ui.Mouse(100, middle, MouseButtons.Right));
				Assert.True(c.Checked);

				// Once only the box is checkable, clicks at x 100 and 17 miss it and x 15 hits it.
				// A double click also toggles, which brings the number of changes to 3.
				c.EntireControlCheckable = false;
				Ui.Call(c, "OnMouseClick", Ui.Mouse(100, middle));
				Ui.Call(c, "OnMouseClick", Ui.Mouse(17, middle));
				Assert.True(c.Checked);
				Ui.Call(c, "OnMouseClick", Ui.Mouse(15, middle));
				Assert.False(c.Checked);
				Ui.Call(c, "OnMouseDoubleClick", Ui.Mouse(8, middle));
				Assert.True(c.Checked);
				Assert.Equal(3, changes);

				// A CheckBoxWidth of 8 or Width - 6, a PaddingCheckFromWall of -1 and a
				// PaddingBetween of 0 are all refused, so the reads give 12, 2 and 4. A width of
				// 20 is accepted.
				c.CheckBoxWidth = 8;
				c.CheckBoxWidth = c.Width - 6;
				c.PaddingCheckFromWall = -1;
				c.PaddingBetween = 0;
				Assert.Equal(new[] { 12, 2, 4 }, new[] { c.CheckBoxWidth, c.PaddingCheckFromWall, c.PaddingBetween });
				c.CheckBoxWidth = 20;
				Assert.Equal(20, c.CheckBoxWidth);
			}
		}

		static string Texts(CheckedListBoxCtrl list)
		{
			return string.Join(" ", list.Items.ToArray().Select(i => i.TextLabel));
		}

		[Fact]
		public void CheckedListKeepsItsChildrenInStepAndReportsToggles()
		{
			CheckedListBoxCtrl list = new CheckedListBoxCtrl();
			list.Height = 200;
			using (Ui.Host(list))
			{
				CheckBoxCtrl b = new CheckBoxCtrl { TextLabel = "b" }, c = new CheckBoxCtrl { TextLabel = "c" };
				list.Items.Add("a", false);
				list.Items.Add(b);
				// AddRange skips the null entry and the b that is already present, but Add(c) on
				// an item already present throws ArgumentException.
				list.Items.AddRange(new[] { c, null, b });
				list.Items.Insert(0, new CheckBoxCtrl { TextLabel = "x" });
				list.Items.InsertRange(1, new[] { new CheckBoxCtrl { TextLabel = "y" }, new CheckBoxCtrl { TextLabel = "z" } });
				Assert.Equal("x y z a b c", Texts(list));
				Assert.Throws<ArgumentException>(() => list.Items.Add(c));

				// Remove works by control or by text and returns false once the item is gone.
				// Removed items leave Controls and lose their Parent.
				Assert.True(list.Items.Remove(b));
				Assert.True(list.Items.Remove("a"));
				Assert.False(list.Items.Remove("a"));
				Assert.Equal("x y z c", Texts(list));
				Assert.Equal(4, list.Controls.Count);
				Assert.All(list.Items.ToArray(), i => Assert.Same(list, i.Parent));
				Assert.Null(b.Parent);
				Assert.Equal(2, list.Items.IndexOf("z"));
				Assert.Same(c, list.Items.Find("c"));
				Assert.Same(list.Items.Get(1), list.Items.Get("y"));
				Assert.True(list.Items.Contains("x") && list.Items.Contains(c) && !list.Items.Contains(b));

				// After a paint the items sit at x 5, stacked one item height apart.
				Ui.Paint(list).Dispose();
				Assert.Equal(new[] { 0, 1, 2, 3 }.Select(i => new Point(5, i * c.Height)), list.Items.ToArray().Select(i => i.Location));

				int index = -1;
				bool state = false;
				list.ItemCheckedChanged += (o, i, check) => { index = i; state = check; };
				// A click on "z" reports its index 2 and the new checked state. The removed b
				// reports nothing.
				Ui.Call(list.Items.Get("z"), "OnMouseClick", Ui.Mouse(5, 10));
				Assert.Equal(2, index);
				Assert.True(state);
				index = -1;
				Ui.Call(b, "OnMouseClick", Ui.Mouse(5, 10));
				Assert.Equal(-1, index);

				CheckBoxCtrl x = list.Items.Get("x"), n = new CheckBoxCtrl { TextLabel = "n" };
				// Assigning through the indexer parents and wires the new item and unparents and
				// unwires the old one.
				list.Items[0] = n;
				Assert.Same(list, n.Parent);
				Assert.Null(x.Parent);
				Ui.Call(x, "OnMouseClick", Ui.Mouse(5, 10));
				Assert.Equal(-1, index);
				Ui.Call(n, "OnMouseClick", Ui.Mouse(5, 10));
				Assert.Equal(0, index);

				list.Items.CheckAll(true);
				Assert.All(list.Items.ToArray(), i => Assert.True(i.Checked));
				// Clear empties Controls and unwires the items. c reports again only after it is
				// re-added.
				list.Items.Clear();
				Assert.Empty(list.Controls);
				int reports = 0;
				list.ItemCheckedChanged += (o, i, check) => reports++;
				Ui.Call(c, "OnMouseClick", Ui.Mouse(5, 10));
				Assert.Equal(0, reports);
				list.Items.Add(c);
				Ui.Call(c, "OnMouseClick", Ui.Mouse(5, 10));
				Assert.Equal(1, reports);
			}
		}

		[Fact]
		public void SliderClampsThrowsAndReportsOnlyDrags()
		{
			SliderCtrl s = new SliderCtrl();
			s.Width = 150;
			using (Ui.Host(s))
			{
				// The height stays 13 whatever is set.
				s.Height = 40;
				Assert.Equal(13, s.Height);
				int changes = 0;
				s.PositionChanged += o => changes++;

				// PositionCurrent is clamped to the range, and narrowing the range pulls it
				// inside. A minimum above the maximum, or a maximum below the minimum, throws.
				// None of these property sets raises PositionChanged.
				s.PositionCurrent = 500;
				Assert.Equal(100, s.PositionCurrent);
				s.PositionCurrent = -5;
				Assert.Equal(0, s.PositionCurrent);
				s.PositionCurrent = 50;
				s.PositionMaximum = 40;
				Assert.Equal(40, s.PositionCurrent);
				s.PositionMinimum = 20;
				s.PositionCurrent = 0;
				Assert.Equal(20, s.PositionCurrent);
				Assert.Throws<ArgumentOutOfRangeException>(() => s.PositionMinimum = 41);
				Assert.Throws<ArgumentOutOfRangeException>(() => s.PositionMaximum = 19);
				Assert.Equal(0, changes);

				s.PositionMinimum = 0;
				s.PositionMaximum = 100;
				s.PositionCurrent = 0;
				// Each move during the drag sets the position and raises PositionChanged once. Two
				// moves give the two changes.
				Ui.Call(s, "OnMouseMove", Ui.Mouse(5, 6, MouseButtons.None));
				Ui.Call(s, "OnMouseDown", Ui.Mouse(5, 6));
				Ui.Call(s, "OnMouseMove", Ui.Mouse(75, 6));
				Assert.Equal(50, s.PositionCurrent);
				Ui.Call(s, "OnMouseMove", Ui.Mouse(0, 6));
				Ui.Call(s, "OnMouseUp", Ui.Mouse(0, 6));
				Assert.Equal(0, s.PositionCurrent);
				Assert.Equal(2, changes);

				// The asserts fit thumb() = 4 + fraction × (Width − 10): 4 + 0.5 × 140 = 74, 4 +
				// 0.25 × 140 = 39, and 4 + 0.25 × 278 ≈ 74.
				Func<int> thumb = () => Ui.Get<Rectangle>(s, "_thumbRec").Right - 4;
				s.PositionCurrent = 50;
				Assert.Equal(74, thumb());
				s.PositionMaximum = 200;
				Assert.Equal(39, thumb());
				s.Width = 288;
				Assert.Equal(74, thumb());

				s.Width = 150;
				// Dragging the thumb to x 144 near the right end reaches exactly the maximum of
				// 1000.
				s.PositionMaximum = 1000;
				Ui.Call(s, "OnMouseMove", Ui.Mouse(thumb(), 6, MouseButtons.None));
				Ui.Call(s, "OnMouseDown", Ui.Mouse(thumb(), 6));
				Ui.Call(s, "OnMouseMove", Ui.Mouse(144, 6));
				Ui.Call(s, "OnMouseUp", Ui.Mouse(144, 6));
				Assert.Equal(1000, s.PositionCurrent);
			}
		}

		// The alpha each wedge is painted with, from a point inside it.
		static int[] WedgeAlphas(WaitCircle w)
		{
			// Each wedge is sampled at the average of its path points and read in the order of
			// _wedgeRegions.
			using (Bitmap b = Ui.Paint(w))
				return Ui.Get<System.Collections.Generic.List<GraphicsPath>>(w, "_wedgeRegions").Select(p =>
				{
					PointF[] points = p.PathPoints;
					return (int)b.GetPixel((int)points.Average(q => q.X), (int)points.Average(q => q.Y)).A;
				}).ToArray();
		}

		[Fact]
		public void WaitCircleMovesItsWedgeAndTrailAndStaysSquare()
		{
			WaitCircle w = new WaitCircle();
			w.Size = new Size(100, 100);
			using (Ui.Host(w))
			{
				w.ForeColor = Color.Black;
				// Wedges 3, InnerDiameter 0 and Speed 5 are refused, and the reads give 12, 35 and
				// 75.
				w.Wedges = 3;
				w.InnerDiameter = 0;
				w.Speed = 5;
				Assert.Equal(new[] { 12, 35, 75 }, new[] { w.Wedges, w.InnerDiameter, w.Speed });

				// After one tick the head wedge at index 1 is at 255. The wedges behind it,
				// wrapping round, fade 200, 150, 100, 50, and the rest sit at 20. After 8 ticks on
				// 8 wedges the head is back at index 0.
				w.Wedges = 8;
				Ui.Call(w, "timer_Tick", null, null);
				Assert.Equal(new[] { 200, 255, 20, 20, 20, 50, 100, 150 }, WedgeAlphas(w));
				for (int i = 0; i < 7; i++)
					Ui.Call(w, "timer_Tick", null, null);
				Assert.Equal(new[] { 255, 20, 20, 20, 50, 100, 150, 200 }, WedgeAlphas(w));

				// Disabling stops _timer, and a tick then paints every wedge at the base alpha of
				// 20.
				w.Enabled = false;
				Assert.False(Ui.Get<Timer>(w, "_timer").Enabled);
				Ui.Call(w, "timer_Tick", null, null);
				Assert.All(WedgeAlphas(w), a => Assert.Equal(20, a));
				w.Enabled = true;
				Assert.True(Ui.Get<Timer>(w, "_timer").Enabled);

				// The control stays square by taking the larger side, so 120 × 80 becomes 120 ×
				// 120.
				w.Size = new Size(120, 80);
				Assert.Equal(new Size(120, 120), w.Size);
			}
		}
	}
}
