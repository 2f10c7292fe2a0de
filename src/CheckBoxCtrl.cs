/*
 * A check box control that draws its own box, check mark and label, and tracks hover and press
 * states from mouse events. The mouse handlers set the _pressed and _selected flags and call
 * Invalidate. OnPaint reads those flags to pick pressed, hover or normal box colours, then draws
 * the check mark when _checked and the label to the right of the box. A left click toggles
 * _checked and raises CheckedChanged before repainting. With AutoSize on, OnPaint first resizes
 * the control to fit the label and skips that paint pass; the invalidation then redraws at the new
 * size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZaldeTia
{
	public class CheckBoxCtrl : UserControl
	{
		/// <summary>
		/// Signature for CheckedChanged; handlers receive the control itself and no event
		/// arguments.
		/// </summary>
		public delegate void CheckedChangedEventHandler(object o);

		private IContainer components;

		private string _textLabel = "checkbox";
		private ContentAlignment _textAlignment = ContentAlignment.MiddleLeft;
		/// <summary>
		/// The left gap, the box-to-text gap and the square box side are validated against one
		/// another and against Width by their property setters.
		/// </summary>
		private int _padWall = 2;
		private int _padBetween = 4;
		private int _checkWidth = 12;
		private bool _entireControlCheckable = true;
		private bool _dropShadow = false;
		private bool _checked = false;
		private bool _checkWithGradient = false;
		/// <summary>
		/// _pressed and _selected are kept mutually exclusive by the mouse handlers; OnPaint gives
		/// _pressed priority when choosing colours.
		/// </summary>
		private bool _pressed = false;
		private bool _selected = false;

		/// <summary>
		/// Normal-state colours carry alpha values so the parent shows through the transparent
		/// BackColor.
		/// </summary>
		private Color _colorBackground1 = Color.FromArgb(125, Tools.FromHex("#C8D9ED"));
		private Color _colorBackground2 = Color.FromArgb(75, Tools.FromHex("#E7F2FF"));
		private Color _colorDarkBorder = Color.FromArgb(100, Tools.FromHex("#15428B"));
		private Color _colorLightBorder = Color.FromArgb(175, Tools.FromHex("#E7F2FF"));
		private Color _colorDropShadow = Color.FromArgb(75, Tools.FromHex("#15428B"));

		/// <summary>
		/// Pressed and hover colours are fully opaque, and no public property exposes them.
		/// </summary>
		private Color _colorPressedBackground1 = Tools.FromHex("#F88F2C");
		private Color _colorPressedBackground2 = Tools.FromHex("#FDF1B0");
		private Color _colorPressedDarkBorder = Tools.FromHex("#8E8165");
		private Color _colorPressedLightBorder = Tools.FromHex("#F9C65A");

		private Color _colorSelectedBackground1 = Tools.FromHex("#FFD646");
		private Color _colorSelectedBackground2 = Tools.FromHex("#FFEAAC");
		private Color _colorSelectedDarkBorder = Tools.FromHex("#C2A978");
		private Color _colorSelectedLightBorder = Tools.FromHex("#FFF2C7");

		private Color _colorCheckFore = Color.FromArgb(200, Tools.FromHex("#000000"));
		private Color _colorCheckShadow = Color.FromArgb(100, Tools.FromHex("#969696"));

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// EnabledChanged is wired here so the label repaints in DimGray when the control is
		/// disabled.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Name = "CheckBoxCtrl";
			Size = new System.Drawing.Size(165, 20);
			EnabledChanged += new System.EventHandler(CheckBoxCtrl_EnabledChanged);
			ResumeLayout(false);
		}

		#region Properties

		public event CheckedChangedEventHandler CheckedChanged = null;
		/// <summary>
		/// Raised only from OnMouseClick; assigning Checked in code does not raise it.
		/// </summary>
		protected void OnCheckedChanged()
		{
			if (null != this.CheckedChanged) { this.CheckedChanged(this); }
		}

		/// <summary>
		/// Text to show with check box
		/// </summary>
		public String TextLabel
		{
			get { return _textLabel; }
			set
			{
				_textLabel = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Alignment of text to checkbox
		/// </summary>
		public ContentAlignment TextAlignment
		{
			get { return _textAlignment; }
			set
			{
				_textAlignment = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Values outside the range are ignored without error, and the previous width is kept.
		/// </summary>
		public int CheckBoxWidth
		{
			get { return _checkWidth; }
			set
			{
				// The limits leave room for the wall padding and the gap. At the default Width 165
				// they allow 9 through 158.
				if ((value > 8) && (value < (Width - _padWall - _padBetween)))
				{
					_checkWidth = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Accepts 0 up to less than Width minus box and gap; at Width 165 with defaults 12 and 4,
		/// that is 0 through 148.
		/// </summary>
		public int PaddingCheckFromWall
		{
			get { return _padWall; }
			set
			{
				if ((value > -1) && (value < (Width - _checkWidth - _padBetween)))
				{
					_padWall = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Must be at least 1; at Width 165 with box 12 and wall 2, the upper limit is 150.
		/// </summary>
		public int PaddingBetween
		{
			get { return _padBetween; }
			set
			{
				if ((value > 0) && (value < (Width - _checkWidth - _padWall)))
				{
					_padBetween = value;
					Invalidate();
				}
			}
		}

		public bool DropShadow
		{
			get { return _dropShadow; }
			set
			{
				_dropShadow = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Read only in OnMouseClick, so changing it needs no repaint.
		/// </summary>
		public bool EntireControlCheckable
		{
			get { return _entireControlCheckable; }
			set{ _entireControlCheckable = value; }
		}

		/// <summary>
		/// Repaints but does not raise CheckedChanged.
		/// </summary>
		public bool Checked
		{
			get { return _checked; }
			set
			{
				_checked = value;
				Invalidate();
			}
		}

		public bool CheckWithGradient
		{
			get { return _checkWithGradient; }
			set
			{
				_checkWithGradient = value;
				Invalidate();
			}
		}

		public Color ColorBackground1
		{
			get { return _colorBackground1; }
			set
			{
				_colorBackground1 = value;
				Invalidate();
			}
		}

		public Color ColorBackground2
		{
			get { return _colorBackground2; }
			set
			{
				_colorBackground2 = value;
				Invalidate();
			}
		}

		public Color ColorBorderDark
		{
			get { return _colorDarkBorder; }
			set
			{
				_colorDarkBorder = value;
				Invalidate();
			}
		}

		public Color ColorBorderLight
		{
			get { return _colorLightBorder; }
			set
			{
				_colorLightBorder = value;
				Invalidate();
			}
		}

		public Color ColorDropShadow
		{
			get { return _colorDropShadow; }
			set
			{
				_colorDropShadow = value;
				Invalidate();
			}
		}

		public Color ColorCheckFore
		{
			get { return _colorCheckFore; }
			set
			{
				_colorCheckFore = value;
				Invalidate();
			}
		}

		public Color ColorCheckShadow
		{
			get { return _colorCheckShadow; }
			set
			{
				_colorCheckShadow = value;
				Invalidate();
			}
		}

		#endregion Properties

		#region Construction

		public CheckBoxCtrl()
		{
			InitializeComponent();

			// UserPaint and AllPaintingInWmPaint leave all drawing to OnPaint, and DoubleBuffer
			// avoids flicker. SupportsTransparentBackColor must be set before BackColor becomes
			// Transparent, because WinForms rejects a transparent BackColor without that style.
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.ContainerControl, false);
			BackColor = Color.Transparent;
		}

		#endregion Construction

		#region Mouse and Paint Events

		protected override void OnPaint(PaintEventArgs e)
		{
			if (autoSize(e.Graphics)) { return; }

			// Centres the box vertically, then shifts it down by 20% of its width. Example: Height
			// 20, box 12 gives (20-12)/2 = 4 plus 2.4, which rounds to 6.
			int top = Convert.ToInt32(((Height - _checkWidth) / 2) + (_checkWidth * 0.2));
			Rectangle rect = new Rectangle(PaddingCheckFromWall, top, _checkWidth, _checkWidth);
			// rectS is offset one pixel for the light border; rectIn is inset two pixels but
			// shares rect's right and bottom edges.
			Rectangle rectS = new Rectangle(PaddingCheckFromWall + 1, top + 1, _checkWidth, _checkWidth);
			Rectangle rectIn = new Rectangle(PaddingCheckFromWall + 2, top + 2, _checkWidth - 2, _checkWidth - 2);

			if (_pressed)
			{
				ButtonColors colors = new ButtonColors();
				colors.BgCenter = _colorPressedBackground1; //Halfway point
				colors.BgOut = _colorPressedBackground2; //Outer point
				colors.BorderOut = _colorPressedDarkBorder;
				colors.BorderIn = _colorPressedLightBorder;
				colors.GlossyNorth = Color.Transparent;
				colors.GlossySouth = Color.Transparent;

				// The pressed and hover button shapes are one pixel larger than the box in both
				// directions.
				Render.DrawButton(e.Graphics, new Rectangle(rect.Left, rect.Top, _checkWidth + 1, _checkWidth + 1), colors, Corners.All, 1);
			}
			else if (_selected)
			{
				ButtonColors colors = new ButtonColors();
				colors.BgCenter = _colorSelectedBackground1;
				colors.BgOut = _colorSelectedBackground2;
				colors.BorderOut = _colorSelectedDarkBorder;
				colors.BorderIn = _colorSelectedLightBorder;
				colors.GlossyNorth = Color.Transparent;
				colors.GlossySouth = Color.Transparent;

				Render.DrawButton(e.Graphics, new Rectangle(rect.Left, rect.Top, _checkWidth + 1, _checkWidth + 1), colors, Corners.All, 1);
			}
			else
			{
				// Light border first at the offset, dark border over it, then a diagonal gradient
				// fill from top-left to bottom-right.
				Render.DrawPanel(e.Graphics, rectS, _colorLightBorder, false, 1);
				Render.DrawPanel(e.Graphics, rect, _colorDarkBorder, false, 1);
				Render.DrawLinearGradient(e.Graphics,
					rectIn,
					new Point(rectIn.Left, rectIn.Top),
					new Point(rectIn.Right, rectIn.Bottom),
					_colorBackground1, _colorBackground2, 2);
			}

			if (_dropShadow)
			{
				Render.DrawPanelDropShadow(e.Graphics, rectS, _colorDropShadow, ShadowCorner.SouthEast, 1, 1, true);
			}

			if (_checked)
			{
				if (_checkWithGradient)
				{
					// Shadow offset is 5% of the box width with a floor of 1: width 12 gives 0.6,
					// which rounds to 1; width 9 gives 0 and is raised to 1.
					int shadowM = Convert.ToInt16(_checkWidth * 0.05f);
					if (shadowM == 0) { shadowM = 1; }

					Rectangle rectInS = Rectangle.FromLTRB(rectIn.Left + shadowM, rectIn.Top + shadowM, rectIn.Right + shadowM, rectIn.Bottom + shadowM);
					using (GraphicsPath gpS = Tools.buildGradientCheck(rectInS, _checkWidth))
					{
						Render.DrawCheck(e.Graphics, gpS, _colorCheckShadow);
					}

					using (GraphicsPath gp = Tools.buildGradientCheck(rectIn, _checkWidth))
					{
						Render.DrawCheck(e.Graphics, gp, _colorCheckFore);
					}
				}
				else
				{
					// The plain check's shadow is always offset by exactly one pixel.
					Rectangle rectInFS = Rectangle.FromLTRB(rectIn.Left + 1, rectIn.Top + 1, rectIn.Right + 1, rectIn.Bottom + 1);
					using (GraphicsPath gpFS = Tools.buildPlainCheck(rectInFS, _checkWidth))
					{
						Render.DrawPanel(e.Graphics, gpFS, _colorCheckShadow, false);
					}

					using (GraphicsPath gpF = Tools.buildPlainCheck(rectIn, _checkWidth))
					{
						Render.DrawPanel(e.Graphics, gpF, _colorCheckFore, false);
					}
				}
			}

			if (_textLabel != "")
			{
				// Text starts after wall, box and gap; its top uses the same 20% shift as the box,
				// so they line up.
				Rectangle rectString = Rectangle.FromLTRB(_padWall + _checkWidth + _padBetween, Convert.ToInt32(_checkWidth * 0.2), Width, Height);

				if (Enabled) { Render.DrawString(e.Graphics, rectString, _textLabel, ForeColor, Font, _textAlignment); }
				else { Render.DrawString(e.Graphics, rectString, _textLabel, Color.DimGray, Font, _textAlignment); }
			}
		}

		/// <summary>
		/// Hit test with strict bounds and no margin, unlike isMouseOnCheckBox.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			//Within the check box
			if ((e.X > _padWall) && (e.X < (_padWall + _checkWidth)) &&
				(e.Y > ((Height - _checkWidth) / 2)) && (e.Y < (((Height - _checkWidth) / 2) + _checkWidth)))
			{
				_selected = false;
				_pressed = true;
				Invalidate();
			}

			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Release clears the pressed look anywhere; hover comes back on the next mouse move.
			_pressed = false;
			Invalidate();
			base.OnMouseUp(e);
		}

		/// <summary>
		/// Over the box, a held left button shows pressed and no left button shows hover. Off the
		/// box, only the state matching the current button is cleared. Each state change repaints
		/// once, not on every move.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (isMouseOnCheckBox(e))
			{
				if (e.Button == MouseButtons.Left)
				{
					if (!_pressed)
					{
						_selected = false;
						_pressed = true;
						Invalidate();
					}
				}
				else
				{
					if (!_selected)
					{
						_pressed = false;
						_selected = true;
						Invalidate();
					}
				}
			}
			else
			{
				if (e.Button == MouseButtons.Left)
				{
					if (_pressed)
					{
						_pressed = false;
						Invalidate();
					}
				}
				else
				{
					if (_selected)
					{
						_selected = false;
						Invalidate();
					}
				}
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Repaints only when a state was actually showing.
			if (_pressed || _selected)
			{
				_selected = false;
				_pressed = false;
				Invalidate();
			}
			base.OnMouseLeave(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Toggles when clicked within the box's margin, or anywhere when
				// EntireControlCheckable is true; the event fires before the repaint.
				if (isMouseOnCheckBox(e) || _entireControlCheckable)
				{
					_checked = !_checked;
					OnCheckedChanged();
					Invalidate();
				}
			}
			base.OnMouseClick(e);
		}

		/// <summary>
		/// The second press of a fast double click arrives here instead of as a click, so
		/// forwarding it makes that press toggle too.
		/// </summary>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			//Handle this the same as a mouse click
			OnMouseClick(e);
			base.OnMouseDoubleClick(e);
		}

		#endregion Mouse and Paint Events

		#region Private Methods

		//Autosizes the control based on the check box width and paddings as well as the text label width
		private bool autoSize(Graphics graphics)
		{
			// Width is text width plus gaps, box and 5 spare pixels. Height is the text height but
			// at least 1.6 times the box width. Example: box 12 gives a minimum of 19.2, which
			// rounds to 19; text 50 wide with defaults gives 50+4+2+12+5 = 73.
			if (AutoSize)
			{
				int extraWidth = 5; //Add something beyond text width to cover different text aligns
				int extraHeight = 0; //Add something beyond text height to cover different text aligns

				SizeF sizeF = graphics.MeasureString(_textLabel, Font);

				int autoWidth = Convert.ToInt32(sizeF.Width + _padBetween + _padWall + _checkWidth + extraWidth);
				int autoHeight = Convert.ToInt32(sizeF.Height + extraHeight);
				if (autoHeight < Convert.ToInt32(_checkWidth + extraHeight + (_checkWidth * 0.6)))
				{
					autoHeight = Convert.ToInt32(_checkWidth + extraHeight + (_checkWidth * 0.6));
				}

				// Returns true only on a real size change, so OnPaint skips drawing with stale
				// geometry. The next paint finds the sizes equal and draws normally, so there is
				// no resize loop.
				if ((autoWidth != Width) || (autoHeight != Height))
				{
					Width = autoWidth;
					Height = autoHeight;
					Invalidate();
					return true;
				}
			}
			return false;
		}

		//Based on mouse X and Y locations, determines if the mouse was pressed on the check box
		private bool isMouseOnCheckBox(MouseEventArgs e)
		{
			// Widens the hit area by 2 pixels on every side. With Height 20 and box 12, the box
			// counts when X is 1–15 and Y is 3–17, wall padding 2.
			int margin = 2;
			if ((e.X > _padWall - margin) && (e.X < (_padWall + _checkWidth + margin)) &&
				(e.Y > ((Height - _checkWidth) / 2) - margin) && (e.Y < (((Height - _checkWidth) / 2) + _checkWidth + margin)))
			{
				return true;
			}
			return false;
		}

		#endregion Private Methods

		/// <summary>
		/// Repaints so the label switches between ForeColor and DimGray.
		/// </summary>
		private void CheckBoxCtrl_EnabledChanged(object sender, EventArgs e)
		{
			Invalidate();
		}

	}
}
