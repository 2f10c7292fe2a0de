/*
 * Tests ListBoxCtrl's painting, column and row collections, header sorting, mouse and keyboard
 * selection, scroll bars, column resizing and checkbox cells. Each test builds a list with the
 * List helper and hosts it in a using block. It then checks results through public properties,
 * raised events, painted pixels and named private fields such as _startRow and _autoSizedWidth.
 * Input goes in by naming the control's OnMouseMove, OnMouseDown, OnMouseUp, OnMouseWheel and
 * OnKeyDown handlers, so every coordinate in the asserts is in client pixels.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Column = ZaldeTia.ListBoxCtrl.Column;

namespace ZaldeTia.Tests
{
	public class ListBoxCtrlTests
	{
		/// <summary>
		/// Adds one RowItem per text, in argument order, so cell index equals argument index.
		/// </summary>
		static ListBoxCtrl.Row Row(params string[] texts)
		{
			ListBoxCtrl.Row row = new ListBoxCtrl.Row();
			foreach (string t in texts)
				row.Add(new ListBoxCtrl.RowItem(t));
			return row;
		}

		/// <summary>
		/// Each cell's text is its column Name followed by the row index; with a column named
		/// "name", row 3 reads "name3". Passing rows = 0 gives an empty list that still has its
		/// columns.
		/// </summary>
		static ListBoxCtrl List(int width, int height, int rows, params Column[] columns)
		{
			ListBoxCtrl l = new ListBoxCtrl();
			l.Size = new Size(width, height);
			l.Columns.AddRange(columns);
			for (int i = 0; i < rows; i++)
				l.Rows.Add(Row(columns.Select(c => c.Name + i).ToArray()));
			return l;
		}

		/// <summary>
		/// Joins one column's text from every row in the current row order, which is how the sort
		/// tests read the order back.
		/// </summary>
		static string Texts(ListBoxCtrl l, int column)
		{
			return string.Join(" ", l.Rows.Select(r => r[column].Text));
		}

		/// <summary>
		/// OnMouseMove goes first, at the same point as the press and release that follow.
		/// </summary>
		static void Click(ListBoxCtrl l, int x, int y)
		{
			Ui.Call(l, "OnMouseMove", Ui.Mouse(x, y, MouseButtons.None));
			Ui.Call(l, "OnMouseDown", Ui.Mouse(x, y));
			Ui.Call(l, "OnMouseUp", Ui.Mouse(x, y));
		}

		// Row slot i, counted from the first row shown, lies below the 20 px header.
		static void ClickRow(ListBoxCtrl l, int i)
		{
			// The y of 32 + 20 * i falls mid-slot, since the first row paints between y 22 and 42.
			// For example, slot 3 is clicked at y 92.
			Click(l, 50, 32 + 20 * i);
		}

		static void Key(ListBoxCtrl l, Keys keys)
		{
			Ui.Call(l, "OnKeyDown", new KeyEventArgs(keys));
		}

		static Rectangle Rec(ListBoxCtrl l, string field)
		{
			return Ui.Get<Rectangle>(l, field);
		}

		/// <summary>
		/// The count events report the new total after each change, and the -1 starting values show
		/// whether they fired at all.
		/// </summary>
		[Fact]
		public void ShowsRowsUnderHeadersInBothColumnTypesAndReportsCounts()
		{
			ListBoxCtrl l = List(300, 150, 0);
			using (Ui.Host(l))
			{
				int rows = -1, columns = -1;
				l.RowCountChanged += (o, c) => rows = c;
				l.ColumnCountChanged += (o, c) => columns = c;
				Column name = new Column("name", "Name", 100), done = new Column("done", "Done", 60, Column.ColumnType.CheckBox);
				l.Columns.Add(name);
				l.Columns.Add(done);
				Assert.Equal(2, columns);
				l.Rows.Add(Row("first", ""));
				l.Rows.AddRange(new[] { Row("second", ""), Row("third", "") });
				Assert.Equal(3, rows);
				l.Rows[0][1].Checked = true;

				using (Bitmap b = Ui.Paint(l))
				{
					Assert.True(Ui.Any(b, Rectangle.FromLTRB(2, 2, 100, 20), Ui.Dark));
					Assert.True(Ui.Any(b, Rectangle.FromLTRB(2, 22, 100, 42), Ui.Dark));
					// The Done column starts at x 100, so x 104–120 is inside its box. Only row 0
					// was checked, so only the first row's box paints dark.
					Assert.True(Ui.Any(b, Rectangle.FromLTRB(104, 22, 120, 42), Ui.Dark));
					Assert.False(Ui.Any(b, Rectangle.FromLTRB(104, 42, 120, 62), Ui.Dark));
				}

				using (Graphics g = l.CreateGraphics())
				{
					// trimToFit is asked to fit the text into a 60-wide cell. The result must end
					// in an ellipsis and measure no wider than 66. A text that already fits comes
					// back unchanged.
					string trimmed = (string)Ui.Call(l, "trimToFit", "a text far too long for its cell", new Size(60, 20), l.Font, g);
					Assert.EndsWith("…", trimmed);
					Assert.True(g.MeasureString(trimmed, l.Font).Width <= 66);
					Assert.Equal("short", Ui.Call(l, "trimToFit", "short", new Size(60, 20), l.Font, g));
				}

				// With AutoSizeWidth on, _autoSizedWidth follows the widest cell text, so adding
				// the long row grows it by more than 50.
				name.AutoSizeWidth = true;
				l.Rows.Add(Row("x", ""));
				int narrow = Ui.Get<int>(name, "_autoSizedWidth");
				l.Rows.Add(Row("a much much wider text", ""));
				Assert.True(Ui.Get<int>(name, "_autoSizedWidth") > narrow + 50);

				l.Columns.Remove(done);
				Assert.Equal(1, columns);
				// Once done is removed, name is the only column, and after a paint its auto width
				// equals the control width less 4.
				Ui.Paint(l).Dispose();
				Assert.Equal(300 - 4, Ui.Get<int>(name, "_autoSizedWidth"));
				l.Rows.Clear();
				Assert.Equal(0, rows);

				// AddRange also takes whole ColumnCollection and RowCollection objects, and the
				// count events still fire, moving columns from 1 to 2 and rows from 0 to 1.
				ListBoxCtrl.ColumnCollection more = new ListBoxCtrl.ColumnCollection();
				more.Add(new Column("extra", "Extra", 50));
				ListBoxCtrl.RowCollection moreRows = new ListBoxCtrl.RowCollection();
				moreRows.Add(Row("n", "e"));
				l.Columns.AddRange(more);
				l.Rows.AddRange(moreRows);
				Assert.Equal(2, columns);
				Assert.Equal(1, rows);
			}
		}

		[Fact]
		public void HeaderClickSortsNumbersDatesWordsAndChecksWithThePreviousColumnAsTieBreaker()
		{
			// The columns lie at x 0–80, 80–160, 160–240 and 240–300. Header clicks at y 10 with x
			// 42, 122, 200 and 270 hit word, number, date and done.
			ListBoxCtrl l = List(400, 200, 0, new Column("word", "Word", 80), new Column("number", "Number", 80),
				new Column("date", "Date", 80), new Column("done", "Done", 60, Column.ColumnType.CheckBox));
			using (Ui.Host(l))
			{
				l.Rows.Add(Row("pear", "10", "2020-03-01", ""));
				l.Rows.Add(Row("apple", "9", "2021-01-01", ""));
				l.Rows.Add(Row("fig", "100", "2019-12-31", ""));
				l.Rows.Add(Row("apple", "20", "2020-03-01", ""));
				l.Rows[1][3].Checked = true;
				string sorted = "";
				l.RowsSorted += (o, c, d, c2, d2) => sorted = c + " " + d + " " + c2 + " " + d2;

				// Numbers sort by value, so 9 < 10 < 20 < 100, not as text. A second click on the
				// same header flips the direction. With no earlier sort column, the secondary
				// column is reported as -1.
				Click(l, 122, 10);
				Assert.Equal("9 10 20 100", Texts(l, 1));
				Assert.Equal("1 False -1 False", sorted);
				Click(l, 122, 10);
				Assert.Equal("100 20 10 9", Texts(l, 1));
				Assert.Equal("1 True -1 False", sorted);

				// The number sort that was in force becomes the tie-breaker, together with its
				// descending direction. So the two apple rows keep 20 before 9.
				Click(l, 42, 10);
				Assert.Equal("apple apple fig pear", Texts(l, 0));
				Assert.Equal("20 9 100 10", Texts(l, 1));
				Assert.Equal("0 False 1 True", sorted);

				// The two rows with equal dates fall back to the word column, putting apple before
				// pear.
				Click(l, 200, 10);
				Assert.Equal("2019-12-31 2020-03-01 2020-03-01 2021-01-01", Texts(l, 2));
				Assert.Equal("fig apple pear apple", Texts(l, 0));

				// Sorting the checkbox column puts unchecked rows first. The one checked row
				// (apple 9) ends up last at index 3.
				Click(l, 270, 10);
				Assert.True(l.Rows[3][3].Checked);

				// Rows added while a sort is active are placed into their sorted position instead
				// of being appended. Kiwi's earlier date puts it first among the unchecked rows,
				// and plum's later date puts it just before the checked row.
				l.Rows.Add(Row("kiwi", "1", "2000-01-01", ""));
				l.Rows.Add(Row("plum", "2", "2030-01-01", ""));
				Assert.Equal("kiwi", l.Rows[0][0].Text);
				Assert.Equal("plum", l.Rows[4][0].Text);

				// A null Text sorts first and reads back as an empty string.
				l.Rows[2][0].Text = null;
				Click(l, 42, 10);
				Assert.Equal("", l.Rows[0][0].Text);

				sorted = "";
				// Sort with column -1 clears sorting without raising RowsSorted. After that, new
				// rows are appended, so "aaa" stays last.
				l.Rows.Sort(-1, false);
				Assert.Equal("", sorted);
				Assert.Equal(-1, Ui.Get<int>(l, "_sortedByColumn"));
				l.Rows.Add(Row("aaa", "0", "2000-01-01", ""));
				Assert.Equal("aaa", l.Rows[l.Rows.Count - 1][0].Text);
			}
		}

		/// <summary>
		/// The list has 8 rows, numbered 0–7, and all of them fit in view.
		/// </summary>
		[Fact]
		public void MouseSelectsPlainWithCtrlWithShiftAndBoth()
		{
			ListBoxCtrl l = List(300, 250, 8, new Column("name", "Name", 100));
			using (Form f = Ui.Host(l))
			{
				int changes = 0;
				l.RowSelectionChanged += o => changes++;
				ClickRow(l, 1);
				Assert.Equal(new[] { 1 }, l.Rows.SelectedIndexes);
				Assert.Equal(1, changes);

				Ui.Key(f, "keydown ctrl", Keys.Control);
				// With Control held, a click toggles one row in or out, and the other rows keep
				// their selection.
				ClickRow(l, 3);
				Assert.Equal(new[] { 1, 3 }, l.Rows.SelectedIndexes);
				ClickRow(l, 1);
				Assert.Equal(new[] { 3 }, l.Rows.SelectedIndexes);
				Ui.Key(f, "keydown shift", Keys.Control | Keys.Shift);
				// Control+Shift adds the range from the last clicked row (1, even though that
				// click deselected it) to 5 after the existing selection. SelectedIndexes keeps
				// selection order, which gives 3, 1, 2, 4, 5.
				ClickRow(l, 5);
				Assert.Equal(new[] { 3, 1, 2, 4, 5 }, l.Rows.SelectedIndexes);
				Ui.Key(f, "keyup ctrl", Keys.Shift);
				// Shift alone replaces the selection with the range from the last clicked row, 5,
				// to 6.
				ClickRow(l, 6);
				Assert.Equal(new[] { 5, 6 }, l.Rows.SelectedIndexes);
				Ui.Key(f, "keyup shift", Keys.None);

				// Slot 9 is past the last row, so clicking it clears the selection.
				ClickRow(l, 9);
				Assert.Empty(l.Rows.SelectedIndexes);
				// With MultiSelect off, Control is ignored and only the last clicked row stays
				// selected.
				l.MultiSelect = false;
				Ui.Key(f, "keydown ctrl", Keys.Control);
				ClickRow(l, 2);
				ClickRow(l, 4);
				Ui.Key(f, "keyup ctrl", Keys.None);
				Assert.Equal(new[] { 4 }, l.Rows.SelectedIndexes);
			}
		}

		[Fact]
		public void KeysMoveTheFocusAndSelectionAndKeepTheFocusInView()
		{
			ListBoxCtrl l = List(300, 150, 20, new Column("name", "Name", 100));
			using (Ui.Host(l))
			{
				// With nothing focused, Down selects row 0, and Shift+Down extends the selection
				// to 1. Control+Down moves the focus to 2 without selecting it. Control+Shift+Down
				// then adds row 3 alone.
				Key(l, Keys.Down);
				Key(l, Keys.Down | Keys.Shift);
				Assert.Equal(new[] { 0, 1 }, l.Rows.SelectedIndexes);
				Key(l, Keys.Down | Keys.Control);
				Assert.Equal(new[] { 0, 1 }, l.Rows.SelectedIndexes);
				Key(l, Keys.Down | Keys.Control | Keys.Shift);
				Assert.Equal(new[] { 0, 1, 3 }, l.Rows.SelectedIndexes);
				Key(l, Keys.Up);
				Assert.Equal(new[] { 2 }, l.Rows.SelectedIndexes);

				// Four Downs from row 2 leave the focus on 6 and scroll by one row. The asserts
				// fit a view of six rows, so End shows rows 14–19.
				for (int i = 0; i < 4; i++)
					Key(l, Keys.Down);
				Assert.Equal(6, l.Rows.FocusedRow);
				Assert.Equal(1, Ui.Get<int>(l, "_startRow"));

				Key(l, Keys.End);
				Assert.Equal(new[] { 19 }, l.Rows.SelectedIndexes);
				Assert.Equal(14, Ui.Get<int>(l, "_startRow"));
				Key(l, Keys.Home);
				// The asserts pin paging as they stand: Home then PageDown lands on row 11,
				// Shift+PageDown extends to 11–17, and PageUp selects 6 alone.
				Key(l, Keys.PageDown);
				Assert.Equal(new[] { 11 }, l.Rows.SelectedIndexes);
				Key(l, Keys.PageDown | Keys.Shift);
				Assert.Equal(Enumerable.Range(11, 7), l.Rows.SelectedIndexes);
				Key(l, Keys.PageUp);
				Assert.Equal(new[] { 6 }, l.Rows.SelectedIndexes);
				// Shift+Home lists the selection from the anchor back to the focus, so it reads 6
				// down to 0.
				Key(l, Keys.Home | Keys.Shift);
				Assert.Equal(Enumerable.Range(0, 7).Reverse(), l.Rows.SelectedIndexes);
				Key(l, Keys.A | Keys.Control);
				Assert.Equal(20, l.Rows.SelectedIndexes.Length);

				// Turning MultiSelect off clears the selection, and after that Shift no longer
				// extends it.
				l.MultiSelect = false;
				Assert.Empty(l.Rows.SelectedIndexes);
				Key(l, Keys.Down | Keys.Shift);
				Key(l, Keys.End | Keys.Shift);
				Assert.Equal(new[] { 19 }, l.Rows.SelectedIndexes);
			}
		}

		[Fact]
		public void ScrollBarsButtonsPagingThumbAndWheelStayWithinBounds()
		{
			// Three rows fit, so the vertical bar stays disabled. AlwaysShowVerticalScrolLBar
			// still reserves its track, and the bar enables once 20 rows overflow.
			ListBoxCtrl l = List(300, 150, 3, new Column("name", "Name", 100));
			using (Ui.Host(l))
			{
				Assert.False(Ui.Get<bool>(l, "_vScrollEnabled"));
				l.AlwaysShowVerticalScrolLBar = true;
				Assert.False(Ui.Get<bool>(l, "_vScrollEnabled"));
				Assert.False(Rec(l, "_vScrollAreaRec").IsEmpty);
				for (int i = 3; i < 20; i++)
					l.Rows.Add(Row("name" + i));
				Assert.True(Ui.Get<bool>(l, "_vScrollEnabled"));
				Func<int> start = () => Ui.Get<int>(l, "_startRow");

				// The up and down buttons move one row and stop at 0. A track click just below or
				// above the thumb moves a page of 6 rows.
				Rectangle buttons = Rec(l, "_vScrollAreaWButtonsRec"), track = Rec(l, "_vScrollAreaRec");
				int x = track.Left + 8;
				Click(l, x, track.Bottom + 8);
				Assert.Equal(1, start());
				Click(l, x, buttons.Top + 8);
				Click(l, x, buttons.Top + 8);
				Assert.Equal(0, start());
				Click(l, x, track.Bottom - 4);
				Assert.Equal(6, start());
				Click(l, x, track.Top + 2);
				Assert.Equal(0, start());

				// Dragging the thumb half its free travel lands near the middle of the 0–14 range.
				// Dragging far past the end clamps at 14, which is 20 rows less the 6 shown.
				Rectangle thumb = Rec(l, "_vScrollBarRec");
				Ui.Call(l, "OnMouseDown", Ui.Mouse(x, thumb.Top + 5));
				Ui.Call(l, "OnMouseMove", Ui.Mouse(x, thumb.Top + 5 + (track.Height - thumb.Height) / 2));
				Assert.InRange(start(), 6, 8);
				Ui.Call(l, "OnMouseMove", Ui.Mouse(x, thumb.Top + 500));
				Ui.Call(l, "OnMouseUp", Ui.Mouse(x, thumb.Top + 500));
				Assert.Equal(14, start());

				// One wheel notch of +120 scrolls up 3 rows. Scrolling past either end clamps at
				// 14 or 0.
				Ui.Call(l, "OnMouseWheel", Ui.Mouse(50, 50, MouseButtons.None, -120));
				Assert.Equal(14, start());
				Ui.Call(l, "OnMouseWheel", Ui.Mouse(50, 50, MouseButtons.None, 120));
				Assert.Equal(11, start());
				for (int i = 0; i < 5; i++)
					Ui.Call(l, "OnMouseWheel", Ui.Mouse(50, 50, MouseButtons.None, 120));
				Assert.Equal(0, start());
			}

			// Three 150-wide columns make 450 px in a 300-wide control, so the horizontal bar is
			// enabled. Its buttons and the wheel move 20 px at a time. Track clicks page until
			// they stop at 450 less _hScrollPageSize.
			ListBoxCtrl w = List(300, 150, 3, new Column("a", 150), new Column("b", 150), new Column("c", 150));
			using (Ui.Host(w))
			{
				Assert.True(Ui.Get<bool>(w, "_hScrollEnabled"));
				Func<int> left = () => Ui.Get<int>(w, "_hScrollLeftPixel");
				Rectangle buttons = Rec(w, "_hScrollAreaWButtonsRec"), track = Rec(w, "_hScrollAreaRec");
				int y = track.Top + 8;
				Click(w, buttons.Left + 8, y);
				Assert.Equal(0, left());
				Click(w, track.Right + 8, y);
				Assert.Equal(20, left());
				Ui.Call(w, "OnMouseWheel", Ui.Mouse(50, 50, MouseButtons.None, -120));
				Assert.Equal(40, left());
				Click(w, track.Right - 2, y);
				Click(w, track.Right - 2, y);
				Assert.Equal(450 - Ui.Get<int>(w, "_hScrollPageSize"), left());
				Click(w, track.Left + 2, y);
				Click(w, track.Left + 2, y);
				Assert.Equal(0, left());
			}
		}

		[Fact]
		public void HeaderEdgeDragResizesTheColumn()
		{
			Column name = new Column("name", "Name", 100);
			ListBoxCtrl l = List(300, 150, 3, name, new Column("other", 100));
			using (Ui.Host(l))
			{
				// x 101 is just past name's right edge. The drag results fit a width of pointer x
				// less 2, so 150 gives 148, and dragging to x 5 stops at a floor of 15. Release
				// resets _colBeingResized to -1.
				Ui.Call(l, "OnMouseMove", Ui.Mouse(101, 10, MouseButtons.None));
				Assert.Same(Cursors.VSplit, l.Cursor);
				Ui.Call(l, "OnMouseDown", Ui.Mouse(101, 10));
				Ui.Call(l, "OnMouseMove", Ui.Mouse(150, 10));
				Assert.Equal(148, name.Width);
				Ui.Call(l, "OnMouseMove", Ui.Mouse(5, 10));
				Ui.Call(l, "OnMouseUp", Ui.Mouse(5, 10));
				Assert.Equal(15, name.Width);
				Assert.Equal(-1, Ui.Get<int>(l, "_colBeingResized"));

				// For an auto-size column the drag starts at _autoSizedWidth, and the drag changes
				// that value, which has the same floor of 15.
				name.AutoSizeWidth = true;
				Ui.Paint(l).Dispose();
				int edge = Ui.Get<int>(name, "_autoSizedWidth");
				Ui.Call(l, "OnMouseMove", Ui.Mouse(edge, 10, MouseButtons.None));
				Ui.Call(l, "OnMouseDown", Ui.Mouse(edge, 10));
				Ui.Call(l, "OnMouseMove", Ui.Mouse(0, 10));
				Assert.Equal(15, Ui.Get<int>(name, "_autoSizedWidth"));
				Ui.Paint(l).Dispose();
				Ui.Call(l, "OnMouseUp", Ui.Mouse(0, 10));
			}
		}

		[Fact]
		public void PressAndReleaseOnOneCellTogglesItAndColorAndEnabledRepaint()
		{
			ListBoxCtrl l = List(300, 150, 3, new Column("name", "Name", 100), new Column("done", "Done", 60, Column.ColumnType.CheckBox));
			using (Ui.Host(l))
			{
				// (110, 32) is inside the Done box of row 0, so a press and release there toggles
				// it each time.
				Click(l, 110, 32);
				Assert.True(l.Rows[0][1].Checked);
				Click(l, 110, 32);
				Assert.False(l.Rows[0][1].Checked);

				// A press on row 1 released on row 2 toggles neither cell, but row 1 stays
				// selected.
				Ui.Call(l, "OnMouseMove", Ui.Mouse(110, 52, MouseButtons.None));
				Ui.Call(l, "OnMouseDown", Ui.Mouse(110, 52));
				Ui.Call(l, "OnMouseMove", Ui.Mouse(110, 72));
				Ui.Call(l, "OnMouseUp", Ui.Mouse(110, 72));
				Assert.False(l.Rows[1][1].Checked || l.Rows[2][1].Checked);

				Assert.Equal(new[] { 1 }, l.Rows.SelectedIndexes);
				l.Color = Color.Red;
				// The pixel at (200, 50) is past the last column in the selected row 1, and it
				// paints exactly in the new Color.
				Assert.Equal(Color.Red.ToArgb(), Ui.Paint(l).GetPixel(200, 50).ToArgb());

				// Near-black text appears in the first row only while the control is enabled.
				Func<Color, bool> black = c => c.A > 200 && c.R < 60 && c.G < 60 && c.B < 60;
				Assert.True(Ui.Any(Ui.Paint(l), Rectangle.FromLTRB(2, 22, 100, 42), black));
				l.Enabled = false;
				Assert.False(Ui.Any(Ui.Paint(l), Rectangle.FromLTRB(2, 22, 100, 42), black));
			}
		}
	}
}
