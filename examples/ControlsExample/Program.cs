/*
 * Fills a WelreVanFrm with one instance of each ZaldeTia control and places each by absolute
 * Location. It then hands the form to Application.Run, which blocks until the window closes. The
 * list gets four columns and 40 generated rows, and every other control is set up inline. Each
 * handler writes its event name and current values to the console, so running it from a console
 * shows which events fire and in what order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZaldeTia;

// Hosts one of each ZaldeTia control in the main window and prints the events they raise.
static class Program
{
	/// <summary>
	/// Windows Forms expects its UI thread to run in a single-threaded apartment, and this
	/// attribute sets that for Main.
	/// </summary>
	[STAThread]
	static void Main()
	{
		WelreVanFrm form = new WelreVanFrm();

		ListBoxCtrl list = new ListBoxCtrl();
		list.Location = new Point(10, 10);
		list.Size = new Size(430, 300);
		list.Columns.Add(new ListBoxCtrl.Column("word", "Word", 150));
		list.Columns.Add(new ListBoxCtrl.Column("number", "Number", 80));
		list.Columns.Add(new ListBoxCtrl.Column("date", "Date", 110));
		list.Columns.Add(new ListBoxCtrl.Column("done", "Done", 100, ListBoxCtrl.Column.ColumnType.CheckBox));
		// Cell values come from the loop index, so rows differ in every column. For i = 9 the word
		// cell is "Apple 31" (words[9 % 8] and 40 - 9), the number is 9 * 37 % 101 = 30, and the
		// date is 9 * 53 % 365 = 112 days past the base date.
		string[] words = { "pear", "Apple", "kiwi", "banana", "Cherry", "fig", "grape", "lemon" };
		for (int i = 0; i < 40; i++)
		{
			ListBoxCtrl.Row row = new ListBoxCtrl.Row();
			row.Add(new ListBoxCtrl.RowItem(words[i % words.Length] + " " + (40 - i)));
			row.Add(new ListBoxCtrl.RowItem(((i * 37) % 101).ToString()));
			row.Add(new ListBoxCtrl.RowItem(new DateTime(2020, 1, 1).AddDays(i * 53 % 365).ToShortDateString()));
			// Every third row (i = 0, 3, 6, …) gets a checked box with the text "yes"; the other
			// rows are unchecked with empty text.
			ListBoxCtrl.RowItem done = new ListBoxCtrl.RowItem(i % 3 == 0 ? "yes" : "");
			done.Checked = i % 3 == 0;
			row.Add(done);
			list.Rows.Add(row);
		}
		list.RowSelectionChanged += delegate { Console.WriteLine("ListBoxCtrl RowSelectionChanged: " + string.Join(",", list.Rows.SelectedIndexes)); };
		// RowsSorted passes both the primary and the secondary sort column with their directions,
		// but only the primary pair is printed.
		list.RowsSorted += delegate(object o, int column, bool descending, int secondColumn, bool secondDescending)
			{ Console.WriteLine("ListBoxCtrl RowsSorted: column " + column + (descending ? " descending" : " ascending")); };
		form.Controls.Add(list);

		CheckedListBoxCtrl checkedList = new CheckedListBoxCtrl();
		checkedList.Location = new Point(460, 10);
		checkedList.Items.Add("Alpha", false);
		checkedList.Items.Add("Beta", true);
		checkedList.Items.Add("Gamma", false);
		checkedList.ItemCheckedChanged += delegate(object o, int index, bool check) { Console.WriteLine("CheckedListBoxCtrl ItemCheckedChanged: " + index + " " + check); };
		form.Controls.Add(checkedList);

		CheckBoxCtrl checkBox = new CheckBoxCtrl();
		checkBox.Location = new Point(460, 120);
		checkBox.TextLabel = "Check me";
		checkBox.CheckedChanged += delegate { Console.WriteLine("CheckBoxCtrl CheckedChanged: " + checkBox.Checked); };
		form.Controls.Add(checkBox);

		LabelCtrl label = new LabelCtrl();
		label.Location = new Point(460, 160);
		label.Size = new Size(165, 24);
		label.TextLabel = "A sunken label";
		label.BorderSunken = true;
		form.Controls.Add(label);

		PanelCtrl panel = new PanelCtrl();
		panel.Location = new Point(460, 200);
		panel.Size = new Size(250, 120);
		panel.GroupTitle = "Group";
		panel.GroupTitleHighlightOnHover = true;
		panel.GroupTitleContextMenuIcon = true;
		panel.GroupTitleClick += delegate(object o, int x, int y) { Console.WriteLine("PanelCtrl GroupTitleClick: " + x + ", " + y); };
		panel.GroupTitleContextualMenuIconClick += delegate(object o, MouseEventArgs e) { Console.WriteLine("PanelCtrl GroupTitleContextualMenuIconClick: " + e.X + ", " + e.Y); };
		form.Controls.Add(panel);

		SliderCtrl slider = new SliderCtrl();
		slider.Location = new Point(460, 370);
		slider.Width = 200;
		// The handler reads PositionCurrent when it runs, so it prints the value after the change.
		slider.PositionChanged += delegate { Console.WriteLine("SliderCtrl PositionChanged: " + slider.PositionCurrent); };
		form.Controls.Add(slider);

		WaitCircle wait = new WaitCircle();
		wait.Location = new Point(690, 364);
		form.Controls.Add(wait);

		Application.Run(form);
	}
}
