/*
 * Turns a borderless WinForms window into a self-drawn frame with a rounded outline, a gradient
 * title band, its own minimize, maximize and close glyphs, and resize and move handling.
 * mouseOverTopOf maps the cursor to an OverTopOf region. The mouse handlers use that region to set
 * the cursor, start a system resize or move, or run a button action. _controlBoxHovering and
 * _controlBoxSelected carry the pointer state into OnPaint, which renders everything into an
 * offscreen bitmap. measureTitle must run whenever Text or the size changes, because _titleWidth
 * and _displayableTitle drive painting, the tab layout and hit testing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ZaldeTia
{
	/// <summary>
	/// The nested ParentControlDesigner subclass becomes this form's design-time designer, so the
	/// form is handled as a container of child controls.
	/// </summary>
	[Designer(typeof(WelreVanFrm.WelreVanFormDesigner))]
	public class WelreVanFrm : System.Windows.Forms.Form
	{
		internal class WelreVanFormDesigner : System.Windows.Forms.Design.ParentControlDesigner
		{
			public WelreVanFormDesigner() { }
		}

		#region Perform Drag functions
		// For dragging by window edge and corners
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool ReleaseCapture();
		/// <summary>
		/// Paired with ReleaseCapture, this sends window messages so that Windows runs its own
		/// sizing or moving loop for the borderless form.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
		#pragma warning disable CS0414
		/// <summary>
		/// Message and command values are named for the calls in the mouse handlers; each resize
		/// region maps to its own SC_DRAGSIZE_* value in WelreVanFrm_MouseDown.
		/// </summary>
		const int WM_SYSCOMMAND = 274;
		const int WM_NCLBUTTONDOWN = 161;
		const int HT_CAPTION = 2;
		const int SC_DRAGMOVE = 61458;
    const int SC_DRAGSIZE_W = 61441;
		const int SC_DRAGSIZE_E = 61442;
		const int SC_DRAGSIZE_N = 61443;
		const int SC_DRAGSIZE_NW = 61444;
    const int SC_DRAGSIZE_NE = 61445;
    const int SC_DRAGSIZE_S = 61446;
    const int SC_DRAGSIZE_SW = 61447;
    const int SC_DRAGSIZE_SE = 61448;
    #pragma warning restore CS0414
		
		// control box icons
		const int SC_MINIMIZE = 61472;
		const int SC_MAXIMIZE = 61488;
		/// <summary>
		/// Horizontal pixels reserved at the right of the title band for the three buttons: the
		/// separator is drawn at r - 51, and the active ribbon gradient stops this far from the
		/// right edge.
		/// </summary>
		private const int CONTROLBOXWIDTH = 51;
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Hosts every child control. It sits at (3, 26), just below the 22-pixel title band, and
		/// is anchored on all four sides so it grows with the form.
		/// </summary>
		private PanelCtrl pnlContainer;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlContainer = new ZaldeTia.PanelCtrl();
			this.SuspendLayout();
			// 
			// pnlContainer
			// 
			this.pnlContainer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.pnlContainer.BackColor = System.Drawing.Color.Transparent;
			this.pnlContainer.DisplayBackground = false;
			this.pnlContainer.DisplayGloss = false;
			this.pnlContainer.GroupTitle = "";
			this.pnlContainer.GroupTitleAutoSize = false;
			this.pnlContainer.GroupTitleBgColor1 = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(217)), ((System.Byte)(237)));
			this.pnlContainer.GroupTitleBgColor2 = System.Drawing.Color.FromArgb(((System.Byte)(231)), ((System.Byte)(242)), ((System.Byte)(255)));
			this.pnlContainer.GroupTitleColorChecked = System.Drawing.Color.FromArgb(((System.Byte)(247)), ((System.Byte)(100)), ((System.Byte)(0)));
			this.pnlContainer.GroupTitleColorCheckedSelected = System.Drawing.Color.FromArgb(((System.Byte)(249)), ((System.Byte)(170)), ((System.Byte)(69)));
			this.pnlContainer.GroupTitleColorDisabled = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(228)), ((System.Byte)(232)));
			this.pnlContainer.GroupTitleColorNormal = System.Drawing.Color.FromArgb(((System.Byte)(151)), ((System.Byte)(184)), ((System.Byte)(198)));
			this.pnlContainer.GroupTitleColorPressed = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(143)), ((System.Byte)(44)));
			this.pnlContainer.GroupTitleColorSelected = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(214)), ((System.Byte)(69)));
			this.pnlContainer.GroupTitleCornerRadius = 3;
			this.pnlContainer.GroupTitleDisplayGloss = true;
			this.pnlContainer.GroupTitleDisplayType = ZaldeTia.GroupTitleType.TopBar;
			this.pnlContainer.GroupTitleDropShadow = System.Drawing.Color.FromArgb(((System.Byte)(75)), ((System.Byte)(21)), ((System.Byte)(66)), ((System.Byte)(139)));
			this.pnlContainer.GroupTitleDropShadowDepth = 5;
			this.pnlContainer.GroupTitleHighlightOnHover = false;
			this.pnlContainer.GroupTitleIndent = 5;
			this.pnlContainer.GroupTitlePadding = new System.Windows.Forms.Padding(2, 0, 0, 2);
			this.pnlContainer.GroupTitlePanelDropShadowCorner = ZaldeTia.ShadowCorner.SouthEast;
			this.pnlContainer.GroupTitlePanelDropShadowDiffuseEdge = true;
			this.pnlContainer.GroupTitleTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.pnlContainer.GroupTitleWidth = 50;
			this.pnlContainer.HighlightOnHover = false;
			this.pnlContainer.Location = new System.Drawing.Point(3, 26);
			this.pnlContainer.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.pnlContainer.Name = "pnlContainer";
			this.pnlContainer.PaddingClientArea = new System.Windows.Forms.Padding(6);
			this.pnlContainer.PanelBgColor1 = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(217)), ((System.Byte)(237)));
			this.pnlContainer.PanelBgColor2 = System.Drawing.Color.FromArgb(((System.Byte)(231)), ((System.Byte)(242)), ((System.Byte)(255)));
			this.pnlContainer.PanelCornerRadius = 5;
			this.pnlContainer.PanelDropShadow = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(21)), ((System.Byte)(66)), ((System.Byte)(139)));
			this.pnlContainer.PanelDropShadowCorner = ZaldeTia.ShadowCorner.SouthEast;
			this.pnlContainer.PanelDropShadowDepth = 0;
			this.pnlContainer.PanelDropShadowDiffuseEdge = true;
			this.pnlContainer.ShowGroupTitleOnly = true;
			this.pnlContainer.Size = new System.Drawing.Size(929, 610);
			this.pnlContainer.TabIndex = 1;
			this.pnlContainer.MouseMove += new System.Windows.Forms.MouseEventHandler(this.WelreVanFrm_MouseMove);
			this.pnlContainer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.WelreVanFrm_MouseDown);
			this.pnlContainer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.WelreVanFrm_MouseUp);
			// 
			// WelreVanFrm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(191)), ((System.Byte)(219)), ((System.Byte)(255)));
			this.ClientSize = new System.Drawing.Size(936, 640);
			this.ControlBox = false;
			this.Controls.Add(this.pnlContainer);
			this.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(176, 32);
			this.Name = "WelreVanFrm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "MDWorkstation - Accession: 934117";
			this.TransparencyKey = System.Drawing.Color.Lime;
			this.Deactivate += new System.EventHandler(this.WelreVanFrm_FocusChanged);
			this.Load += new System.EventHandler(this.WelreVanFrm_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.WelreVanFrm_MouseUp);
			this.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.WelreVanFrm_ControlAdded);
			this.DoubleClick += new System.EventHandler(this.WelreVanFrm_DoubleClick);
			this.Activated += new System.EventHandler(this.WelreVanFrm_FocusChanged);
			this.Enter += new System.EventHandler(this.WelreVanFrm_FocusChanged);
			this.Leave += new System.EventHandler(this.WelreVanFrm_FocusChanged);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.WelreVanFrm_MouseDown);
			this.MouseLeave += new System.EventHandler(this.WelreVanFrm_MouseLeave);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.WelreVanFrm_MouseMove);
			this.ResumeLayout(false);

		}
		#endregion
		#region Constructor
		/// <summary>
		/// The styles are set after InitializeComponent. UserPaint, AllPaintingInWmPaint and
		/// DoubleBuffer route drawing through OnPaint with less flicker, and ResizeRedraw repaints
		/// the whole window on every size change.
		/// </summary>
		public WelreVanFrm()
		{
			InitializeComponent();
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.ContainerControl, true);
		}

    #endregion
		#region variable declarations

		/// <summary>
		/// Text as it fits on one title line; measureTitle may shorten it and append "..", and
		/// OnPaint draws it.
		/// </summary>
		private string _displayableTitle = "";
		/// <summary>
		/// Height of the title band in pixels; the tab outline, title gradients and button hit
		/// tests all use it.
		/// </summary>
		private int _titleHeight = 22;
		/// <summary>
		/// Measured title width plus 75 pixels. It sets the tab width, the control-box position in
		/// tab mode, and the cutoff for falling back to the plain layout.
		/// </summary>
		private int _titleWidth;
		private bool _titleBarAsTab;
		Point _previousMousePos = new Point(0, 0);
		/// <summary>
		/// Regions reported by mouseOverTopOf: the title, the three buttons, four corners and four
		/// sides, or None.
		/// </summary>
		private enum OverTopOf { None, Title, Close, Maximize, Minimize, NW, N, NE, W, E, SW, S, SE };
		/// <summary>
		/// Region under the pointer, refreshed on each mouse move; it picks the highlight colours
		/// in drawControlBox.
		/// </summary>
		OverTopOf _controlBoxHovering = OverTopOf.None;
		/// <summary>
		/// Region where the left button went down, cleared on mouse up or leave. A button is drawn
		/// orange only while it is both selected and hovered.
		/// </summary>
		OverTopOf _controlBoxSelected = OverTopOf.None;
		#endregion
		#region Entry point
		[STAThread]
		static void Main()
		{
			// Runs this form as the application's main window; WinForms needs the STA thread
			// model.
			Application.Run(new WelreVanFrm());
		}
		#endregion
		#region Properties

		/// <summary>
		/// Setting this repaints the form. The tab layout still applies only in the Normal state
		/// and only while _titleWidth &lt;= Width - 15.
		/// </summary>
		public bool TitleBarAsTab
		{
			get { return _titleBarAsTab; }
			set { _titleBarAsTab = value; Invalidate(); }
		}

		/// <summary>
		/// Each new title is measured again so the shortened text and the tab width stay in step
		/// with what gets painted.
		/// </summary>
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
				measureTitle();
				Invalidate();
			}
		}

		/// <summary>
		/// Width is clamped to at least 38 on both get and set, so assigning (20, 32) stores (38,
		/// 32); height passes through unchanged.
		/// </summary>
		public override System.Drawing.Size MinimumSize
		{
			get
			{
				System.Drawing.Size s = base.MinimumSize;
				if (s.Width < 38)
					return new System.Drawing.Size(38, base.MinimumSize.Height);
				else
					return base.MinimumSize;
			}
			set
			{
				if (value.Width < 38)
					base.MinimumSize = new System.Drawing.Size(38, value.Height);
				else
					base.MinimumSize = value;
			}
		}
		#endregion
		#region Draw Window
		/// <summary>
		/// Picks the tab or plain layout, then builds the outline paths, fills and strokes the
		/// frame, and layers the title gradient, the ribbon for the active form, the title text and
		/// the control box onto one bitmap.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Lime matches TransparencyKey, so any pixel the bitmap leaves uncovered, such as
			// outside the rounded corners, shows as transparent.
			BackColor = Color.Lime;
			bool titleWithTab = _titleBarAsTab;
			// The tab layout falls back to plain when the title is too wide: with Width 250 the
			// limit is 235, so a _titleWidth of 275 gives a full-width title band.
			if (_titleBarAsTab && _titleWidth > Width - 15)
				titleWithTab = false;

			// Everything is composed offscreen in a premultiplied-alpha bitmap and copied to the
			// screen in one DrawImage call at the end.
			using (Bitmap b = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
			using (Graphics g = Graphics.FromImage(b))
			{
				#region main window

				// Outlines are nested insets of the display rectangle. gp1, inset by 1 and 2, is
				// filled and stroked; gp2, inset by 2 and 4, carries the faint white inner line.
				Rectangle r = Rectangle.FromLTRB(DisplayRectangle.Left + 1, DisplayRectangle.Top + 1,
																				DisplayRectangle.Right - 2, DisplayRectangle.Bottom - 2);
				GraphicsPath gp1;
				if (titleWithTab && WindowState == FormWindowState.Normal)
					gp1 = drawWindowWithTab(_titleWidth - 1, r);
				else
					gp1 = drawWindowWithoutTab(r);

				Rectangle r1 = Rectangle.FromLTRB(DisplayRectangle.Left + 1, DisplayRectangle.Top + 1,
																				DisplayRectangle.Right - 3, DisplayRectangle.Bottom - 3);
				if (titleWithTab && WindowState == FormWindowState.Normal)
					drawWindowWithTab(_titleWidth - 3, r1).Dispose();
				else
					drawWindowWithoutTab(r1).Dispose();

				Rectangle r2 = Rectangle.FromLTRB(DisplayRectangle.Left + 2, DisplayRectangle.Top + 2,
																				DisplayRectangle.Right - 4, DisplayRectangle.Bottom - 4);
				GraphicsPath gp2;
				if (titleWithTab && WindowState == FormWindowState.Normal)
					gp2 = drawWindowWithTab(_titleWidth - 5, r2);
				else
					gp2 = drawWindowWithoutTab(r2);

				using( SolidBrush brush = new SolidBrush(Color.FromArgb(191, 219, 255)))
				{
					g.FillPath(brush, gp1);
				}
			
				using (Pen windowBgPen = new Pen(Color.FromArgb(100, 130, 215)))
				{
					windowBgPen.Width = 3.0F;
					windowBgPen.EndCap = LineCap.ArrowAnchor;
					g.DrawPath(windowBgPen, gp1);
				}
			
				// Anti-aliasing is switched on after the fill and the 3-pixel border, so only the
				// inner highlight and the later layers are smoothed.
				g.SmoothingMode = SmoothingMode.AntiAlias;
				using (Pen pen = new Pen(Color.FromArgb(35, Color.White)))
				{
					g.DrawPath(pen, gp2);
				}
				gp1.Dispose();
				gp2.Dispose();
			
				#endregion
			
				// Draw Title
				if (titleWithTab && WindowState == FormWindowState.Normal)
				{
					// In tab mode the title gradient spans only the tab width; its vertical blend
					// runs from the top down to _titleHeight.
					Rectangle r3 = Rectangle.FromLTRB(r2.Left + 1, r2.Top, _titleWidth + 3, r2.Bottom);
					ColorBlend c1 = new ColorBlend();
					c1.Positions = new float[] { 0.0F, 0.33F, 0.90F, 0.95F, 1.0F };
					c1.Colors = new Color[] { Color.FromArgb(0, Color.Blue), Color.FromArgb(0, Color.DarkBlue), Color.FromArgb(0, Color.DarkBlue), Color.FromArgb(25, Color.LightBlue), Color.FromArgb(15, Color.DarkBlue) };
					using (GraphicsPath title = getTitleWithoutTab(r3))
						Render.DrawBlendedGradient(g, title, new Point(r2.Left, r2.Top + 1), new Point(r2.Left, r2.Top + _titleHeight), c1);
				
					// Only the active form gets the orange ribbon. Its right edge, _titleWidth -
					// 55, keeps it clear of the control box inside the tab.
					if (this == Form.ActiveForm)
					{
						Rectangle r5 = Rectangle.FromLTRB(r2.Left + 1, r2.Top, _titleWidth - 55, r2.Bottom);
						ColorBlend c3 = new ColorBlend();
						c3.Positions = new float[] { 0.0F, 0.1F, 0.4F, 0.5F, 0.6F, 0.9F, 1.0F };
						c3.Colors = new Color[] { Color.FromArgb(0, Color.DarkOrange), Color.FromArgb(0, Color.Orange), Color.FromArgb(200, Color.Orange), Color.FromArgb(200, Color.DarkOrange), Color.FromArgb(200, Color.Orange), Color.FromArgb(0, Color.LightBlue), Color.FromArgb(0, Color.DarkBlue) };
						using (GraphicsPath ribbon = getTitleRibbonTab(r5))
							Render.DrawBlendedGradient(g, ribbon, new Point(r2.Left, r2.Top + 1), new Point(r2.Left + _titleWidth - CONTROLBOXWIDTH, r2.Top + 1), c3);
					}
				}
				else
				{
					Rectangle r3 = Rectangle.FromLTRB(r2.Left + 1, r2.Top, r2.Right, r2.Bottom);
					ColorBlend c1 = new ColorBlend();
					c1.Positions = new float[] { 0.0F, 0.33F, 0.5F, 0.95F, 1.0F };
					c1.Colors = new Color[] { Color.FromArgb(0, Color.Blue), Color.FromArgb(0, Color.DarkBlue), Color.FromArgb(0, Color.DarkBlue), Color.FromArgb(25, Color.LightBlue), Color.FromArgb(15, Color.DarkBlue) };
					using (GraphicsPath title = getTitleWithoutTab(r3))
						Render.DrawBlendedGradient(g, title, new Point(r2.Left, r2.Top + 1), new Point(r2.Left, r2.Top + _titleHeight), c1);
				
					if (this == Form.ActiveForm)
					{
						Rectangle r5 = Rectangle.FromLTRB(r2.Left + 1, r2.Top, r2.Right, r2.Bottom);
						ColorBlend c3 = new ColorBlend();
						c3.Positions = new float[] { 0.0F, 0.1F, 0.4F, 0.5F, 0.6F, 0.9F, 1.0F };
						c3.Colors = new Color[] { Color.FromArgb(0, Color.Orange), Color.FromArgb(0, Color.DarkOrange), Color.FromArgb(200, Color.Orange), Color.FromArgb(200, Color.DarkOrange), Color.FromArgb(200, Color.Orange), Color.FromArgb(0, Color.LightBlue), Color.FromArgb(0, Color.DarkBlue) };
						using (GraphicsPath ribbon = getTitleRibbonTab(r5))
							Render.DrawBlendedGradient(g, ribbon, new Point(r2.Left, r2.Top + 1), new Point(r2.Right - CONTROLBOXWIDTH, r2.Top + 1), c3);
					}
				}
			
				// The title text goes in a fixed band from y 8 to 19, starting at x 6 and clipped
				// at _titleWidth.
				Render.DrawString(g, Rectangle.FromLTRB(6, 8, _titleWidth, 18 + 1), _displayableTitle, Color.Black, Font, ContentAlignment.MiddleLeft);
			
				drawControlBox(g);

				// Copies the finished bitmap onto the window in one step.
				e.Graphics.DrawImage(b, new Point(0, 0));
			}
		}

		// to make sure the window is redrawn properly when size changes
		protected override void OnSizeChanged(EventArgs e)
		{
			// measureTitle wraps at Width - 75, so every resize re-measures; the ResizeRedraw
			// style then repaints with the new values.
			base.OnSizeChanged(e);
			measureTitle();
		}

		// draw control box
		private void drawControlBox(Graphics g)
		{
			// r is the right edge the buttons hang from: the tab's right edge in tab mode,
			// otherwise the right of the display rectangle. This condition matches the one in
			// OnPaint.
			int r = DisplayRectangle.Right;
			if (_titleBarAsTab && WindowState == FormWindowState.Normal && _titleWidth <= Width - 15)
				r = _titleWidth + 1;
			
			using (Pen p = new Pen(Color.FromArgb(150, 100, 130, 215)))
			{
				#region For minimize, maximize, and close buttons
				Color mainIconColor = Color.FromArgb(120, 160, 250);
				Color highlightedIconColor = Color.FromArgb(215, 197, 49);
				Color highlightedSelectedIconColor = Color.Orange;
				Color shadowColor = Color.FromArgb(75, Color.Black);
				Color diffusedShadowColor = Color.FromArgb(25, Color.Black);
				
				p.Width = 2.0F;
				p.LineJoin = LineJoin.Round;

				// The separator runs down at r - 51, curves through a 10-pixel arc, then runs
				// along y 19 to r - 3. It is drawn as a 2-pixel translucent blue pass, then a
				// 1-pixel dark pass.
				g.DrawLine(p, new Point(r - CONTROLBOXWIDTH, 2), new Point(r - CONTROLBOXWIDTH, 14));
				g.DrawArc(p, r - CONTROLBOXWIDTH, 9, 10, 10, 180, -90);
				g.DrawLine(p, new Point(r - 46, 19), new Point(r - 3, 19));

				p.Width = 1.0F;
				p.Color = Color.FromArgb(75, Color.Black);
				g.DrawLine(p, new Point(r - CONTROLBOXWIDTH, 2), new Point(r - CONTROLBOXWIDTH, 14));
				g.DrawArc(p, r - CONTROLBOXWIDTH, 9, 10, 10, 180, -90);
				g.DrawLine(p, new Point(r - 46, 19), new Point(r - 3, 19));

				#region close button
				// Every glyph uses this colour rule: orange if pressed and hovered, yellow if only
				// hovered, otherwise light blue.
				p.Width = 2.0F;
				if (_controlBoxSelected == OverTopOf.Close && _controlBoxHovering == OverTopOf.Close)
					p.Color = highlightedSelectedIconColor;
				else if (_controlBoxHovering == OverTopOf.Close)
					p.Color = highlightedIconColor;
				else
					p.Color = mainIconColor;

				g.DrawLine(p, new Point(r - 7, 14), new Point(r - 15, 5));
				g.DrawLine(p, new Point(r - 7, 5), new Point(r - 15, 14));

				// A 1-pixel dark overlay shades each glyph. Hovering switches it to a fainter
				// alpha (25 against 75), so the hovered glyph looks brighter.
				p.Width = 1.0F;
				if (_controlBoxHovering == OverTopOf.Close)
					p.Color = diffusedShadowColor;
				else
					p.Color = shadowColor;

				g.DrawLine(p, new Point(r - 7, 14), new Point(r - 15, 5));
				g.DrawLine(p, new Point(r - 7, 5), new Point(r - 15, 14));
				#endregion

				#region maximize button
				// In the Normal state the maximize glyph is one square spanning r - 32 to r - 21
				// and y 5 to 14.
				if (WindowState == FormWindowState.Normal)
				{
					p.Width = 2.0F;

					if (_controlBoxSelected == OverTopOf.Maximize && _controlBoxHovering == OverTopOf.Maximize)
						p.Color = highlightedSelectedIconColor;
					else if (_controlBoxHovering == OverTopOf.Maximize)
						p.Color = highlightedIconColor;
					else
						p.Color = mainIconColor;

					g.DrawLine(p, new Point(r - 21, 5), new Point(r - 32, 5));
					g.DrawLine(p, new Point(r - 21, 14), new Point(r - 32, 14));
					g.DrawLine(p, new Point(r - 32, 5), new Point(r - 32, 14));
					g.DrawLine(p, new Point(r - 21, 5), new Point(r - 21, 14));

					p.Width = 1.0F;

					if (_controlBoxHovering == OverTopOf.Maximize)
						p.Color = diffusedShadowColor;
					else
						p.Color = shadowColor;

					g.DrawLine(p, new Point(r - 21, 5), new Point(r - 32, 5));
					g.DrawLine(p, new Point(r - 21, 14), new Point(r - 32, 14));
					g.DrawLine(p, new Point(r - 32, 5), new Point(r - 32, 14));
					g.DrawLine(p, new Point(r - 21, 5), new Point(r - 21, 14));
				}

				// When maximized it draws two offset, smaller squares to form the restore glyph;
				// each gets the same colour and shadow passes.
				if (WindowState == FormWindowState.Maximized)
				{
					p.Width = 2.0F;

					if (_controlBoxSelected == OverTopOf.Maximize && _controlBoxHovering == OverTopOf.Maximize)
						p.Color = highlightedSelectedIconColor;
					else if (_controlBoxHovering == OverTopOf.Maximize)
						p.Color = highlightedIconColor;
					else
						p.Color = mainIconColor;

					g.DrawLine(p, new Point(r - 21, 5), new Point(r - 29, 5));
					g.DrawLine(p, new Point(r - 21, 12), new Point(r - 29, 12));
					g.DrawLine(p, new Point(r - 29, 5), new Point(r - 29, 12));
					g.DrawLine(p, new Point(r - 21, 5), new Point(r - 21, 12));

					p.Width = 1.0F;

					if (_controlBoxHovering == OverTopOf.Maximize)
						p.Color = diffusedShadowColor;
					else
						p.Color = shadowColor;

					g.DrawLine(p, new Point(r - 21, 5), new Point(r - 29, 5));
					g.DrawLine(p, new Point(r - 21, 12), new Point(r - 29, 12));
					g.DrawLine(p, new Point(r - 29, 5), new Point(r - 29, 12));
					g.DrawLine(p, new Point(r - 21, 5), new Point(r - 21, 12));

					p.Width = 2.0F;

					if (_controlBoxSelected == OverTopOf.Maximize && _controlBoxHovering == OverTopOf.Maximize)
						p.Color = highlightedSelectedIconColor;
					else if (_controlBoxHovering == OverTopOf.Maximize)
						p.Color = highlightedIconColor;
					else
						p.Color = mainIconColor;

					g.DrawLine(p, new Point(r - 24, 9), new Point(r - 32, 9));
					g.DrawLine(p, new Point(r - 24, 15), new Point(r - 32, 15));
					g.DrawLine(p, new Point(r - 32, 9), new Point(r - 32, 15));
					g.DrawLine(p, new Point(r - 24, 9), new Point(r - 24, 15));

					p.Width = 1.0F;

					if (_controlBoxHovering == OverTopOf.Maximize)
						p.Color = diffusedShadowColor;
					else
						p.Color = shadowColor;

					g.DrawLine(p, new Point(r - 24, 9), new Point(r - 32, 9));
					g.DrawLine(p, new Point(r - 24, 15), new Point(r - 32, 15));
					g.DrawLine(p, new Point(r - 32, 9), new Point(r - 32, 15));
					g.DrawLine(p, new Point(r - 24, 9), new Point(r - 24, 15));
				}
				#endregion

				#region minimize button
				// The minimize glyph is a single line at y 14 from r - 47 to r - 37, inside the
				// Minimize hit range of right - 50 to right - 34.
				p.Width = 2.0F;

				if (_controlBoxSelected == OverTopOf.Minimize && _controlBoxHovering == OverTopOf.Minimize)
					p.Color = highlightedSelectedIconColor;
				else if (_controlBoxHovering == OverTopOf.Minimize)
					p.Color = highlightedIconColor;
				else
					p.Color = mainIconColor;

				g.DrawLine(p, new Point(r - 47, 14), new Point(r - 37, 14));
				
				p.Width = 1.0F;
				if (_controlBoxHovering == OverTopOf.Minimize)
					p.Color = diffusedShadowColor;
				else
					p.Color = shadowColor;
				g.DrawLine(p, new Point(r - 47, 14), new Point(r - 37, 14));
				#endregion
				#endregion
			}
		}

		// instead of drawing the form onpaint, measure the title
		// because when window size increases and the starting of title length
		// coincides with border, onpaint is not called!
		private void measureTitle()
		{
			// Measures against the window's own Graphics, which is disposed at the end of the
			// method.
			Graphics g = Graphics.FromHwnd(Handle);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			_displayableTitle = Text;
			SizeF size;
			while (true)
			{
				// Measuring with a wrap width of Width - 75 shows overflow as a taller result.
				// Each pass that exceeds 20 pixels removes three characters and appends "..", so
				// the text shrinks by one character net until it fits on one line.
				size = g.MeasureString(_displayableTitle, Font, Width - 75);
				if (size.Height > 20)
					_displayableTitle = _displayableTitle.Substring(0, _displayableTitle.Length - 3) + "..";
				else
					break;// wont be nice for extreeeemely long windows!!!
			}
			
			// The tab width is the text width plus 75 for the margins and buttons: a measured
			// 200.6 gives floor 200 + 75 = 275.
			_titleWidth = (int)(Math.Floor(size.Width) + 75);
			g.Dispose();
		}

		// make both kind of paths
		private GraphicsPath drawWindowWithoutTab(Rectangle r)
		{
			// Closed rounded rectangle. Straight edges stop 10 pixels short of each corner, and
			// the corner arcs use 15-pixel boxes; with r.Left = 1, the top line starts at x 11 and
			// the arc box spans 1 to 16.
			int I = 5;
			GraphicsPath gp = new GraphicsPath();
			int doubleI = I * 2;

			gp.AddLine(r.Left + doubleI, r.Top, r.Right - doubleI, r.Top);
			gp.AddArc(Rectangle.FromLTRB(r.Right - doubleI - 5, r.Top, r.Right, r.Top + doubleI + 5), 270, 90);
			gp.AddLine(r.Right, r.Top + doubleI, r.Right, r.Bottom - doubleI);
			gp.AddArc(Rectangle.FromLTRB(r.Right - doubleI - 5, r.Bottom - doubleI - 5, r.Right, r.Bottom), 0, 90);
			gp.AddLine(r.Right - doubleI, r.Bottom, r.Left + doubleI, r.Bottom);
			gp.AddArc(Rectangle.FromLTRB(r.Left, r.Bottom - doubleI - 5, r.Left + doubleI + 5, r.Bottom), 90, 90);
			gp.AddLine(r.Left, r.Bottom - doubleI, r.Left, r.Top + doubleI);
			gp.AddArc(Rectangle.FromLTRB(r.Left, r.Top, r.Left + doubleI + 5, r.Top + doubleI + 5), 180, 90);
			gp.CloseFigure();
			return gp;
		}
		
		/// <summary>
		/// Outline with a tab: rounded top edge across titleWidth, down the tab's right side to
		/// _titleHeight, then out along the body's top edge to the right and around the remaining
		/// corners.
		/// </summary>
		private GraphicsPath drawWindowWithTab(int titleWidth, Rectangle r)
		{
			int I = 5;
			GraphicsPath gp = new GraphicsPath();
			int doubleI = I * 2;

			gp.AddArc(Rectangle.FromLTRB(r.Left, r.Top, r.Left + doubleI + 5, r.Top + doubleI + 5), 180, 90);
			gp.AddLine(r.Left + doubleI, r.Top, r.Left + titleWidth - doubleI, r.Top);
			gp.AddArc(Rectangle.FromLTRB(r.Left + titleWidth - doubleI - 5, r.Top, r.Left + titleWidth, r.Top + doubleI + 5), 270, 90);
			gp.AddLine(r.Left + titleWidth, r.Top + doubleI, r.Left + titleWidth, r.Top + _titleHeight - doubleI);
			// A negative sweep makes this arc turn the other way, producing the concave bend where
			// the tab's side meets the body's top edge.
			gp.AddArc(Rectangle.FromLTRB(r.Left + titleWidth, r.Top + _titleHeight - doubleI - 5, r.Left + titleWidth + doubleI + 5, r.Top + _titleHeight), 180, -90);
			gp.AddLine(r.Left + titleWidth + doubleI, r.Top + _titleHeight, r.Right - doubleI, r.Top + _titleHeight);
			gp.AddArc(Rectangle.FromLTRB(r.Right - doubleI - 5, r.Top + _titleHeight, r.Right, r.Top + _titleHeight + doubleI + 5), 270, 90);
			gp.AddLine(r.Right, r.Top + _titleHeight + doubleI, r.Right, r.Bottom - doubleI);
			gp.AddArc(Rectangle.FromLTRB(r.Right - doubleI - 5, r.Bottom - doubleI - 5, r.Right, r.Bottom), 0, 90);
			gp.AddLine(r.Right - doubleI, r.Bottom, r.Left + doubleI, r.Bottom);
			gp.AddArc(Rectangle.FromLTRB(r.Left, r.Bottom - doubleI - 5, r.Left + doubleI + 5, r.Bottom), 90, 90);
			gp.AddLine(r.Left, r.Bottom - doubleI, r.Left, r.Top + doubleI);
			gp.CloseFigure();
			return gp;
		}
		
		/// <summary>
		/// Tab-shaped title region with 6-pixel corner arcs; its bottom edge sits at _titleHeight
		/// and its right side flares outward with a reversed arc.
		/// </summary>
		private GraphicsPath getTitleWithTab(int titleWidth, Rectangle r)
		{
			int I = 3;
			GraphicsPath gp = new GraphicsPath();
			int doubleI = I * 2;

			gp.AddLine(r.Left + doubleI, r.Top, r.Left + titleWidth - doubleI, r.Top);
			gp.AddArc(Rectangle.FromLTRB(r.Left + titleWidth - doubleI, r.Top, r.Left + titleWidth, r.Top + doubleI), 270, 90);
			gp.AddLine(r.Left + titleWidth, r.Top + doubleI, r.Left + titleWidth, r.Top + _titleHeight - doubleI);
			gp.AddArc(Rectangle.FromLTRB(r.Left + titleWidth, r.Top + _titleHeight - doubleI, r.Left + titleWidth + doubleI, r.Top + _titleHeight), 180, -90);
			gp.AddLine(r.Left + titleWidth - doubleI, r.Top + _titleHeight, r.Left + doubleI, r.Top + _titleHeight);
			gp.AddLine(r.Left, r.Top + _titleHeight, r.Left, r.Top + doubleI);
			gp.AddArc(Rectangle.FromLTRB(r.Left, r.Top, r.Left + doubleI, r.Top + doubleI), 180, 90);
			gp.CloseFigure();
			return gp;
		}
		
		/// <summary>
		/// Title band of height _titleHeight with rounded top corners in 6-pixel boxes and a square
		/// bottom edge.
		/// </summary>
		private GraphicsPath getTitleWithoutTab(Rectangle r)
		{
			int I = 3;
			GraphicsPath gp = new GraphicsPath();
			int doubleI = I * 2;

			gp.AddLine(r.Left + doubleI, r.Top, r.Right - doubleI, r.Top);
			gp.AddArc(Rectangle.FromLTRB(r.Right - doubleI, r.Top, r.Right, r.Top + doubleI), 270, 90);
			gp.AddLine(r.Right, r.Top + doubleI, r.Right, r.Top + _titleHeight - doubleI);
			gp.AddLine(r.Right, r.Top + _titleHeight, r.Left + doubleI, r.Top + _titleHeight);
			gp.AddLine(r.Left, r.Top + _titleHeight, r.Left, r.Top + doubleI);
			gp.AddArc(Rectangle.FromLTRB(r.Left, r.Top, r.Left + doubleI, r.Top + doubleI), 180, 90);
			gp.CloseFigure();
			return gp;
		}
		
		/// <summary>
		/// Thin strip along the top edge, about as tall as the corner arcs, ending CONTROLBOXWIDTH
		/// short of r.Right so it stops before the buttons.
		/// </summary>
		private GraphicsPath getTitleRibbonTab(Rectangle r)
		{
			int I = 3;
			GraphicsPath gp = new GraphicsPath();
			int doubleI = I * 2;
			bool withTab = (_titleBarAsTab && WindowState == FormWindowState.Normal && !(_titleWidth > Width - 15));
			int controlBoxWidth = CONTROLBOXWIDTH;
			// In tab mode the caller already trims the rectangle to _titleWidth - 55, so no
			// further control-box width is removed here.
			if (withTab)
				controlBoxWidth = 0;
			
			gp.AddLine(r.Left + doubleI, r.Top, r.Right - doubleI - controlBoxWidth, r.Top);
			gp.AddArc(Rectangle.FromLTRB(r.Right - doubleI - controlBoxWidth, r.Top, r.Right - controlBoxWidth, r.Top + doubleI), 270, 90);
			gp.AddArc(Rectangle.FromLTRB(r.Left, r.Top, r.Left + doubleI, r.Top + doubleI), 180, 90);
			gp.CloseFigure();
			return gp;
		}
		#endregion
		#region Mouse Events - Reposition/Move, Maximize, Resize, Restore FormWindowState
		// function to determine where the mouse is
		// used mainly for the drag positiong & title range
		private OverTopOf mouseOverTopOf()
		{
			// The cursor position is read and converted to the form's client coordinates, so the
			// result is the same whether the form or pnlContainer raised the event.
			Point mouse = PointToClient(Cursor.Position);
			bool withTab = (_titleBarAsTab && WindowState == FormWindowState.Normal && !(_titleWidth > Width - 15));
			int right;
			right = DisplayRectangle.Right;
			// The button hit ranges are measured from this edge: the tab's right side in tab mode,
			// otherwise the display rectangle's right side.
			if (withTab)
				right = _titleWidth;

			// corners
			if (mouse.X < 10 && Height - mouse.Y < 10)
				return OverTopOf.SW;
			else if (Width - mouse.X < 10 && Height - mouse.Y < 10)
				return OverTopOf.SE;
			else if (mouse.X < 10 && mouse.Y < 10)
				return OverTopOf.NW;
			else if (withTab && Width - mouse.X < 7 && mouse.Y < _titleHeight + 7)
				return OverTopOf.NE;
			else if (!withTab && Width - mouse.X < 7 && mouse.Y < 7)
				return OverTopOf.NE;
			// sides
			else if (mouse.X < 5 && mouse.Y > 5 && mouse.Y < Height - 5)
				return OverTopOf.W;
			else if (withTab && Width - mouse.X < 5 && mouse.Y > 20)
				return OverTopOf.E;
			else if (!withTab && Width - mouse.X < 5 && mouse.Y > 5)
				return OverTopOf.E;
			else if (withTab && ((mouse.X > _titleWidth && mouse.Y < _titleHeight + 5) || (mouse.X < _titleWidth && mouse.Y < 5)))
				return OverTopOf.N;
			else if (!withTab && (mouse.X < DisplayRectangle.Right - 5 && mouse.Y < 5))
				return OverTopOf.N;
			else if (mouse.X > 5 && mouse.X < Width - 5 && mouse.Y > Height - 5)
				return OverTopOf.S;
			//if title,close,maximize or minimize draw highlighted
			else if (mouse.Y < _titleHeight)
			{
				if (mouse.Y > 2 && mouse.Y < (1 + 18) && mouse.X > (right - 18) && mouse.X < (right - 3))
					return OverTopOf.Close;
				else if (mouse.Y > 2 && mouse.Y < (1 + 18) && mouse.X > (right - 35) && mouse.X < (right - 17))
					return OverTopOf.Maximize;
				else if (mouse.Y > 2 && mouse.Y < (1 + 18) && mouse.X > (right - 50) && mouse.X < (right - 34))
					return OverTopOf.Minimize;
				else
					return OverTopOf.Title;
			}
			// Below the title band and away from every edge, the pointer is over the client area.
			return OverTopOf.None;
		}

		// moving and resizing, using DLL user32 functions
		private void WelreVanFrm_MouseDown(object sender, MouseEventArgs e)
		{
			// A left press on an edge or corner hands the resize to Windows. Any left press also
			// records the region so a pressed button can be painted orange.
			if (e.Button == MouseButtons.Left)
			{
				OverTopOf overTopOf = mouseOverTopOf();//since changing Cursor on mouse move sucks!

				switch (overTopOf)
				{
					case OverTopOf.NW:
            // Mouse capture is released first so the system can take over the drag with the
            // SC_DRAGSIZE command that follows.
            ReleaseCapture();
						SendMessage(this.Handle, WM_SYSCOMMAND, SC_DRAGSIZE_NW, 0);
						break;
					case OverTopOf.N:
            ReleaseCapture();
						SendMessage(this.Handle, WM_SYSCOMMAND, SC_DRAGSIZE_N, 0);
						break;
					case OverTopOf.NE:
            ReleaseCapture();
						SendMessage(this.Handle, WM_SYSCOMMAND, SC_DRAGSIZE_NE, 0);
						break;
					case OverTopOf.W:
            ReleaseCapture();
						SendMessage(this.Handle, WM_SYSCOMMAND, SC_DRAGSIZE_W, 0);
						break;
					case OverTopOf.E:
            ReleaseCapture();
						SendMessage(this.Handle, WM_SYSCOMMAND, SC_DRAGSIZE_E, 0);
						break;
					case OverTopOf.SW:
            ReleaseCapture();
						SendMessage(this.Handle, WM_SYSCOMMAND, SC_DRAGSIZE_SW, 0);
						break;
					case OverTopOf.S:
            ReleaseCapture();
						SendMessage(this.Handle, WM_SYSCOMMAND, SC_DRAGSIZE_S, 0);
						break;
					case OverTopOf.SE:
            ReleaseCapture();
						SendMessage(this.Handle, WM_SYSCOMMAND, SC_DRAGSIZE_SE, 0);
						break;
				}
				
				// Repaints only when the selected region actually changes, which avoids redrawing
				// on every press.
				if (_controlBoxSelected != overTopOf)
				{
					_controlBoxSelected = overTopOf;
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Actions fire for the region under the pointer at release time: Close closes the form,
		/// Maximize toggles between Normal and Maximized, and Minimize minimizes.
		/// </summary>
		private void WelreVanFrm_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				switch (mouseOverTopOf())
				{
					case OverTopOf.Close:
						Close();
						break;
					case OverTopOf.Maximize:
						if (WindowState == FormWindowState.Normal)
							WindowState = FormWindowState.Maximized;
						else
							WindowState = FormWindowState.Normal;
						break;
					case OverTopOf.Minimize:
						WindowState = FormWindowState.Minimized;
						break;
				}
			}
			
			// Clearing the selection after any button release removes the orange pressed look.
			if (_controlBoxSelected != OverTopOf.None)
			{
				_controlBoxSelected = OverTopOf.None;
				Invalidate();
			}
		}
		
		/// <summary>
		/// Leaving the form clears both states so no glyph stays highlighted.
		/// </summary>
		private void WelreVanFrm_MouseLeave(object sender, EventArgs e)
		{
			_controlBoxSelected = OverTopOf.None;
			_controlBoxHovering = OverTopOf.None;
			Invalidate();
		}
		
		/// <summary>
		/// Sets the resize cursor for edge regions and the default cursor elsewhere, and starts a
		/// window move when the title is dragged.
		/// </summary>
		private void WelreVanFrm_MouseMove(object sender, MouseEventArgs e)
		{
			OverTopOf overTopOf = mouseOverTopOf();//since changing Cursor on mouse move sucks!
			
			switch (overTopOf)
			{
				case OverTopOf.NW:
					Cursor = Cursors.SizeNWSE;
					break;
				case OverTopOf.N:
					Cursor = Cursors.SizeNS;
					break;
				case OverTopOf.NE:
					Cursor = Cursors.SizeNESW;
					break;
				case OverTopOf.W:
					Cursor = Cursors.SizeWE;
					break;
				case OverTopOf.E:
					Cursor = Cursors.SizeWE;
					break;
				case OverTopOf.SW:
					Cursor = Cursors.SizeNESW;
					break;
				case OverTopOf.S:
					Cursor = Cursors.SizeNS;
					break;
				case OverTopOf.SE:
					Cursor = Cursors.SizeNWSE;
					break;
				case OverTopOf.Title:
					// Moving starts only after a left press landed on the title (selected is
					// Title) and the button is still held. WM_NCLBUTTONDOWN with HT_CAPTION then
					// lets Windows move the form as if its caption were dragged.
					if (_controlBoxSelected == OverTopOf.Title && e.Button == MouseButtons.Left)
					{
            ReleaseCapture();
						SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
					}
					Cursor = Cursors.Default;
					break;
				case OverTopOf.Close:
					Cursor = Cursors.Default;
					break;
				case OverTopOf.Maximize:
					Cursor = Cursors.Default;
					break;
				case OverTopOf.Minimize:
					Cursor = Cursors.Default;
					break;
				case OverTopOf.None:
					Cursor = Cursors.Default;
					break;
			}

			// A repaint happens only when the hovered region changes, so glyph highlights follow
			// the pointer without redrawing on every move.
			if (_controlBoxHovering != overTopOf)
			{
				_controlBoxHovering = overTopOf;
				Invalidate();
			}
		}
		
		/// <summary>
		/// Uses the last hovered region rather than re-testing the cursor; a double-click on the
		/// title toggles between Maximized and Normal.
		/// </summary>
		private void WelreVanFrm_DoubleClick(object sender, EventArgs e)
		{
			if (_controlBoxHovering == OverTopOf.Title)
			{
				if (WindowState == FormWindowState.Maximized)
					WindowState = FormWindowState.Normal;
				else
					WindowState = FormWindowState.Maximized;
			}
		}

		/// <summary>
		/// Any control added directly to the form is moved into pnlContainer, so content lays out
		/// inside the panel below the title band.
		/// </summary>
		private void WelreVanFrm_ControlAdded(object sender, ControlEventArgs e)
		{
			foreach (Control control in this.Controls)
			{
				if (pnlContainer != control)
				{
					pnlContainer.Controls.Add(control);
					this.Controls.Remove(control);
				}
			}
		}

		/// <summary>
		/// Children already present at load are re-parented into pnlContainer in the same way.
		/// </summary>
		private void WelreVanFrm_Load(object sender, EventArgs e)
		{
			foreach (Control control in this.Controls)
			{
				if (pnlContainer != control)
				{
					pnlContainer.Controls.Add(control);
					this.Controls.Remove(control);
				}
			}
		}

		/// <summary>
		/// Activation, deactivation, enter and leave all repaint, because the orange ribbon is
		/// drawn only while this form is Form.ActiveForm.
		/// </summary>
		private void WelreVanFrm_FocusChanged(object sender, EventArgs e)
		{
			Invalidate();
		}
		#endregion
	}
}
