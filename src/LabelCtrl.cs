/*
 * Draws a text label itself, optionally inside a sunken panel with a gradient background, border
 * and drop shadow, and optionally with a raised or drop-shadow text effect. Each property setter
 * stores its value and calls Invalidate, so all drawing happens in OnPaint. OnPaint first lets
 * autoSize resize the control to the measured text; if that resizes, the pass draws nothing and
 * waits for the repaint that autoSize queues. The two-character sequence backslash-n becomes a
 * real line break both when measuring and when drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZaldeTia
{
	public class LabelCtrl : System.Windows.Forms.UserControl
	{
		#region Local Variables
		/// <summary>
		/// Never null once set through TextLabel, because the setter stores null as an empty
		/// string, so Replace and MeasureString during painting always get a string.
		/// </summary>
		private string _textLabel = "Label";
		private ContentAlignment _textAlign = ContentAlignment.MiddleLeft;
		/// <summary>
		/// Raised and DropShadow draw their shadow pass in this color, so that pass leaves no
		/// visible mark until the color is changed.
		/// </summary>
		private Color _foreColorShadow = Color.Transparent;
		private bool _sunken = false;
		private FontStyle _fontStyle = FontStyle.Normal; //Normal, Raised, or Drop Shadow
		private bool _autoSizeWidthOnly = false;

		/// <summary>
		/// Both gradient ends start equal, so the default background is flat; the border colors
		/// below are made partly transparent with alpha 100 and 175.
		/// </summary>
		private Color _background1 = Tools.FromHex("#ecf4ff");
		private Color _background2 = Tools.FromHex("#ecf4ff");
		private Color _borderDark = Color.FromArgb(100, Tools.FromHex("#15428B"));
		private Color _borderLight = Color.FromArgb(175, Tools.FromHex("#E7F2FF"));

		private bool _roundedCorners = true;
		#endregion

		#region Properties
		public string TextLabel
		{
			get{return _textLabel;}
			set
			{
				if(value == null)
					_textLabel = "";
				else
					_textLabel = value;
				Invalidate();
			}
		}
		public ContentAlignment TextAlignment
		{
			get{return _textAlign;}
			set{_textAlign = value; Invalidate();}
		}
		/// <summary>
		/// Sets if automatic sizing to the text changes only the width
		/// </summary>
		public bool AutoSizeWidthOnly
		{
			get {return _autoSizeWidthOnly;}
			set { _autoSizeWidthOnly = value; Invalidate(); }
		}
		public Color ForeColorShadow
		{
			get {return _foreColorShadow;}
			set { _foreColorShadow = value; this.Invalidate(); }
		}
		public FontStyle FontStyle
		{
			get {return _fontStyle;}
			set { _fontStyle = value; Invalidate(); }
		}
		public Color ColorBackground1
		{
			get {return _background1;}
			set { _background1 = value; Invalidate(); }
		}
		public Color ColorBackground2
		{
			get {return _background2;}
			set { _background2 = value; Invalidate(); }
		}
		public Color ColorBorderDark
		{
			get {return _borderDark;}
			set { _borderDark = value; Invalidate(); }
		}
		public Color ColorBorderLight
		{
			get {return _borderLight;}
			set { _borderLight = value; Invalidate(); }
		}
		public bool BorderSunken
		{
			get{return _sunken;}
			set{_sunken = value; Invalidate();}
		}
		public bool BorderRoundedCorners
		{
			get {return _roundedCorners;}
			set { _roundedCorners = value; Invalidate();  }
		}
		/// <summary>
		/// Always the whole control from the origin and ignores Padding; padding is applied by hand
		/// in OnPaint, and only when BorderSunken is set.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get{return Rectangle.FromLTRB(0, 0, Width, Height);}
		}
		#endregion

        //////////////////////////////////////////////////////////////////////
		#region Constructors
		public LabelCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			//double buffer
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
		}
		#endregion

        //////////////////////////////////////////////////////////////////////
		#region Control Events
		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				//Do auto sized fit to text //more accurate to do it in Paint event
				if(autoSize(e.Graphics))
					return;
				
				// Without a sunken border, text uses this full unpadded area.
				Rectangle rect = DisplayRectangle;

				if(BorderSunken)
				{
					// For a 74x16 control, the shadow is 0,0 to 73,15, the border 1,1 to 73,15 and
					// the background 1,1 to 74,16, so the light shadow shows past the dark border
					// on the bottom-right.
					Rectangle shadowRect = Rectangle.FromLTRB(DisplayRectangle.Left, DisplayRectangle.Top, DisplayRectangle.Right - 1, DisplayRectangle.Bottom - 1);
					Rectangle borderRect = Rectangle.FromLTRB(DisplayRectangle.Left + 1, DisplayRectangle.Top + 1, DisplayRectangle.Right - 1, DisplayRectangle.Bottom - 1);
					Rectangle backRect = Rectangle.FromLTRB(DisplayRectangle.Left + 1, DisplayRectangle.Top + 1, DisplayRectangle.Right, DisplayRectangle.Bottom);
					
					Render.DrawLinearGradient(e.Graphics, backRect, new Point(backRect.Left, backRect.Top),
						new Point(backRect.Right, backRect.Bottom), _background1, _background2);

					// Rounded mode draws the border with radius 2; otherwise square paths with
					// radius 0 are built and disposed here.
					if(BorderRoundedCorners)
					{
						Render.DrawPanel(e.Graphics, borderRect, _borderDark, false, 2);
						Render.DrawPanelDropShadow(e.Graphics, shadowRect, _borderLight, ShadowCorner.SouthEast, 4, 3, true);
					}
					else
					{
						using (GraphicsPath path = Tools.RoundRectangle(borderRect, 0, Corners.None))
						{
							Render.DrawPanel(e.Graphics, path, _borderDark, false);
						}
						using (GraphicsPath path = Tools.RoundRectangleDropShadow(shadowRect, 0, Corners.North, 1, ShadowCorner.SouthEast, true))
						{
							Render.DrawPanelDropShadow(e.Graphics, path, _borderLight, Corners.SouthEast, 1);
						}
					}

					// Text sits 2 pixels inside the border plus Padding; for width 74 and padding
					// 3 each side, left is 5 and right is 69.
					rect = Rectangle.FromLTRB(DisplayRectangle.Left + 2 + this.Padding.Left, DisplayRectangle.Top + 2 + Padding.Top, DisplayRectangle.Right - 2 - Padding.Right, DisplayRectangle.Bottom - 2 - Padding.Bottom);
				}

				string text = _textLabel.Replace("\\n", Environment.NewLine); //hack so I can type \n in the designer to make new lines
				// Raised draws the shadow one pixel down-right first and the main text on top;
				// DropShadow below swaps them, drawing the shadow at rect and the main text
				// offset. When disabled only the main text turns DimGray.
				if (FontStyle == ZaldeTia.FontStyle.Raised)
				{
					Rectangle backRect = Rectangle.FromLTRB(rect.Left + 1, rect.Top + 1, rect.Right + 1, rect.Bottom + 1);
					Render.DrawString(e.Graphics, backRect, text, ForeColorShadow, Font, TextAlignment);
					
					if (Enabled == true)
						Render.DrawString(e.Graphics, rect, text, ForeColor, Font, TextAlignment);
					else //make text grey if disabled 
						Render.DrawString(e.Graphics, rect, text, Color.DimGray, Font, TextAlignment);
				}
				else if (FontStyle == ZaldeTia.FontStyle.DropShadow)
				{
					Render.DrawString(e.Graphics, rect, text, ForeColorShadow, Font, TextAlignment);
					Rectangle backRect = Rectangle.FromLTRB(rect.Left + 1, rect.Top + 1, rect.Right + 1, rect.Bottom + 1);
				
					if (Enabled == true)
						Render.DrawString(e.Graphics, backRect, text, ForeColor, Font, TextAlignment);
					else //make text grey if disabled 
						Render.DrawString(e.Graphics, backRect, text, Color.DimGray, Font, TextAlignment);
				}
				else if(Enabled == true)
					Render.DrawString(e.Graphics, rect, text, ForeColor, Font, TextAlignment);
				else //make text grey if disabled 
					Render.DrawString(e.Graphics, rect, text, Color.DimGray, Font, TextAlignment);
			}
			catch(System.OutOfMemoryException ome) //drawing rectangle with width or height less than zero can cause out of memory exception on end user's machine
			{
				// The failed pass simply ends with nothing further drawn.
				System.Console.WriteLine(ome.Message);
			}
		}
		private bool autoSize(Graphics graphics)
		{
			if (this.AutoSize)
			{
				// Base margins of 5 and 4 pixels are added to padding; text measuring 60.4 by 13.2
				// with zero padding gives Convert.ToInt32(65.4)=65 wide and 17.2 rounded to 17
				// high.
				int w = 5 + this.Padding.Left + this.Padding.Right;
				int h = 4 + this.Padding.Top + this.Padding.Bottom;

				SizeF size = graphics.MeasureString(_textLabel.Replace("\\n", Environment.NewLine), Font);
				int width = Convert.ToInt32(size.Width + w);
				int height = Convert.ToInt32(size.Height + h);

				// Returns true only when the size actually changes, so once the control matches
				// the text the next paint draws normally instead of invalidating forever; in
				// width-only mode a height mismatch is ignored and Height is kept.
				if (width != Width || (height != Height && !_autoSizeWidthOnly))
				{
					Width = width;
					if (!_autoSizeWidthOnly)
						Height = height;

					this.Invalidate();

					return true;
				}
			}
			return false;
		}
		

		/// <summary>
		/// Text color depends on Enabled, so the label must repaint when it changes.
		/// </summary>
		private void LabelCtrl_EnabledChanged(object sender, EventArgs e)
		{
			Invalidate();
		}
		#endregion

        //////////////////////////////////////////////////////////////////////
		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Frees the designer container only on explicit disposal, then lets the base class release
		/// the control.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Transparent BackColor works because SupportsTransparentBackColor is set in the
		/// constructor after this runs.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// LabelCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Name = "LabelCtrl";
			this.Size = new System.Drawing.Size(74, 16);
			this.EnabledChanged += new System.EventHandler(this.LabelCtrl_EnabledChanged);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
