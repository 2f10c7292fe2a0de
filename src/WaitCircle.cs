using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZaldeTia
{
    /// <summary>
    /// A spinning wait indicator: a ring cut into equal wedges separated by equal gaps. A WinForms
    /// timer moves one opaque wedge around the ring, with fading wedges trailing behind it. The
    /// wedge shapes are built once into cached paths whenever size, wedge count or hole size
    /// changes, and each paint only chooses a colour for each cached path.
    /// </summary>
    public class WaitCircle : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Interval is in milliseconds. Each tick only advances _activeWedge and requests a
        /// repaint.
        /// </summary>
        private System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
        private int _wedges = 12;
        private int _innerDiameter = 35;
        /// <summary>
        /// Index of the fully opaque wedge, kept in 0 to Wedges-1. timer_Tick wraps it with an
        /// equality test, so it must never sit at or above Wedges.
        /// </summary>
        private double _activeWedge = 0;
        /// <summary>
        /// Holds one closed path per wedge. Index 0 is centred at the left of the circle and the
        /// indices rise clockwise. calculateWedges disposes all of them and replaces them.
        /// </summary>
        private List<GraphicsPath> _wedgeRegions = new List<GraphicsPath>(); // draws the circle.
        /// <summary>
        /// Also taken by calculateWedges, so a paint never walks _wedgeRegions while that list is
        /// being cleared and refilled.
        /// </summary>
        private readonly object _sync = new object(); //used to limit OnPaint() multithreaded access.

        /// <summary>
        /// Diameter of the center hole in the wait circle.
        /// </summary>
        public int InnerDiameter
        {
            get { return _innerDiameter; }
            set
            {
                // Out-of-range values are dropped silently and the old diameter stays. For
                // example, 35 on a 23-pixel ring gives a hole about 8 pixels wide.
                if (value >= 1 && value <= 99) // Do not allow 0 inner diameter... 
                {
                    _innerDiameter = value;
                    calculateWedges();
                    this.Invalidate();
                }
            }
        }
        public int Wedges
        {
            get { return _wedges; }
            set
            {
                if (value >= 4)
                {
                    _wedges = value;
                    // The reset is needed because the tick wraps only on exact equality. An index
                    // left above a smaller new count would climb forever.
                    _activeWedge = 0;
                    calculateWedges();
                    this.Invalidate();
                }
            }
        }
        public int Speed
        {
            get { return _timer.Interval; }
            // Intervals of 5 ms or less are ignored.
            set { if (value > 5)
                { _timer.Interval = value; } }
        }

        public WaitCircle() : base()
        {
            InitializeComponent();

            // These styles make the control paint itself through a buffer in WM_PAINT only, which
            // avoids flicker on every tick.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            
            calculateWedges();

            _timer.Interval = 75;
            _timer.Tick += new EventHandler(timer_Tick);
            // If the control is disabled here, the timer stays stopped until EnabledChanged starts
            // it.
            if (this.Enabled) { _timer.Start(); }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            lock (_sync)
            {
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                // These are the four wedges trailing the active one. The chain below wraps any
                // index that falls below zero to the end; for example, with 12 wedges and active 1
                // they become 0, 11, 10 and 9.
                double wedgeMinus1 = _activeWedge - 1;
                double wedgeMinus2 = _activeWedge - 2;
                double wedgeMinus3 = _activeWedge - 3;
                double wedgeMinus4 = _activeWedge - 4;
                if (_activeWedge == 0) { wedgeMinus1 = _wedgeRegions.Count - 1; wedgeMinus2 = _wedgeRegions.Count - 2; wedgeMinus3 = _wedgeRegions.Count - 3; wedgeMinus4 = _wedgeRegions.Count - 4; }
                else if (_activeWedge == 1) { wedgeMinus2 = _wedgeRegions.Count - 1; wedgeMinus3 = _wedgeRegions.Count - 2; wedgeMinus4 = _wedgeRegions.Count - 3; }
                else if (_activeWedge == 2) { wedgeMinus3 = _wedgeRegions.Count - 1; wedgeMinus4 = _wedgeRegions.Count - 2; }
                else if (_activeWedge == 3) { wedgeMinus4 = _wedgeRegions.Count - 1; }

                for (int i = 0; i < _wedgeRegions.Count; i++)
                {
                    // Alpha 20 is the faint default for wedges off the trail, and for every wedge
                    // when disabled. Along the trail the alpha fades 255, 200, 150, 100, 50. The
                    // Wedges tests drop trail steps on small rings, where a wrapped index would
                    // land on a wedge ahead of the active one.
                    Color colorToUse = Color.FromArgb(20, this.ForeColor);
                    if (this.Enabled && _activeWedge == i) {
                        colorToUse = this.ForeColor;
                    }
                    else if (this.Enabled && this.Wedges > 3 && wedgeMinus1 == i) {
                        colorToUse = Color.FromArgb(200, this.ForeColor);                
                    }
                    else if (this.Enabled && this.Wedges > 4 && wedgeMinus2 == i) {
                        colorToUse = Color.FromArgb(150, this.ForeColor);                
                    }
                    else if (this.Enabled && this.Wedges > 5 && wedgeMinus3 == i) {
                        colorToUse = Color.FromArgb(100, this.ForeColor);                
                    }
                    else if (this.Enabled && this.Wedges > 6 && wedgeMinus4 == i) {
                        colorToUse = Color.FromArgb(50, this.ForeColor);                
                    }

                    // The brush is created and disposed per wedge, while the paths stay cached.
                    using (SolidBrush b = new SolidBrush(colorToUse))
                        e.Graphics.FillPath(b, _wedgeRegions[i]);
                }
            }
        }

        private void calculateWedges()
        {
            lock (_sync)
            {
                foreach (GraphicsPath path in _wedgeRegions)
                    path.Dispose();
                _wedgeRegions.Clear();

                // Trimming one pixel from the right and bottom keeps the outer arc's edge pixels
                // inside the control.
                Rectangle rec = System.Drawing.Rectangle.FromLTRB(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 1);

                // Maps 1..99 to a margin fraction of at most 0.49 per side. For example, 35 gives
                // 0.65 * 0.49 = 0.3185.
                double innerScaling = (Math.Abs((double)_innerDiameter - 100))/100;
                innerScaling = (49 * innerScaling)/100;
                //Making innerScaling a (0 < value < .49)
                double hDiff = rec.Width * innerScaling;
                double vDiff = rec.Height * innerScaling;
                // For a 23-pixel ring with a 0.3185 margin, this traces to left 7 and width
                // (int)(23 - 14.651) = 8.
                Rectangle innerRec = new Rectangle((int)Math.Round((rec.Left + hDiff), MidpointRounding.AwayFromZero), (int)Math.Round(rec.Top + vDiff, MidpointRounding.AwayFromZero), (int)(rec.Right - (hDiff*2)), (int)(rec.Bottom - (vDiff*2)));


                Point center = new Point(rec.Width / 2, rec.Height / 2);
                // Each wedge spans pieceAngle, and each next wedge starts 2 * pieceAngle later, so
                // wedges and gaps are equal. With 12 wedges, that gives 15-degree wedges and
                // 15-degree gaps.
                double pieceAngle = Math.PI / Wedges;//180 degrees / wedges.

                //Start drawing one piece name activeWedge -0.5 because we want even length wedges...
                for (double z = -0.5; z <= (Wedges * 2)-1; z += 2)
                {
                    //calculate coordinates
                    float startingX = (float)(center.X + (-1 * ((double)rec.Width / 2) * Math.Cos(z * pieceAngle)));
                    // The -1 factor puts angle 0 at the left edge and sends positive angles toward
                    // the top, which is clockwise on screen.
                    float startingY = (float)(center.Y + (-1 * ((double)rec.Height / 2) * Math.Sin(z * pieceAngle)));
                    float innerStartingX = (float)(center.X + (-1 * ((double)innerRec.Width / 2) * Math.Cos(z * pieceAngle)));
                    float innerStartingY = (float)(center.Y + (-1 * ((double)innerRec.Height / 2) * Math.Sin(z * pieceAngle)));

                    float endingX = (float)(center.X + (-1 * ((double)rec.Width / 2) * Math.Cos((z + 1) * pieceAngle)));
                    float endingY = (float)(center.Y + (-1 * ((double)rec.Height / 2) * Math.Sin((z + 1) * pieceAngle)));
                    float innerEndingX = (float)(center.X + (-1 * ((double)innerRec.Width / 2) * Math.Cos((z + 1) * pieceAngle)));
                    float innerEndingY = (float)(center.Y + (-1 * ((double)innerRec.Height / 2) * Math.Sin((z + 1) * pieceAngle)));

                    //blank GraphicsPath
                    GraphicsPath gp = new GraphicsPath();

                    gp.AddLine(innerStartingX, innerStartingY, startingX, startingY); //Starting Line.
                    // GDI+ angles run clockwise from the positive x axis, so subtracting 180
                    // matches the negated cosine and sine above. For example, wedge 0 of 12 starts
                    // at -187.5 and sweeps 15.
                    gp.AddArc(rec, (float)((z * pieceAngle) * (180 / Math.PI)) - 180, (float)(pieceAngle * (180 / Math.PI))); //Larger Arc
                    gp.AddLine(endingX, endingY, innerEndingX, innerEndingY); //Ending Line

                    //Only draw inside of the arc if there is a positive numbers for inner diameter...
                    if (innerRec.Width > 0 && innerRec.Height > 0)
                    {
                        // A negative sweep from the ending angle traces the inner arc backwards.
                        // The outline therefore runs inner start, outer arc, inner end, then back
                        // along the inner arc, and closes without crossing itself.
                        gp.AddArc(innerRec, (float)(((z + 1) * pieceAngle) * (180 / Math.PI)) - 180, (float)(pieceAngle * (180 / Math.PI)) * -1); //Smaller Arc
                    }

                    //End the shape
                    gp.CloseFigure();

                    //Set Region
                    _wedgeRegions.Add(gp);
                }
            }
        }

        #region "Events"

        /// <summary>
        /// Sets a 24 by 24 transparent default and hooks the handlers that keep the geometry and
        /// the timer in step with the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // WaitCircle
            // 
            this.Name = "WaitCircle";
            this.BackColor = System.Drawing.Color.Transparent;
            this.Size = new System.Drawing.Size(24, 24);
            this.Resize += new System.EventHandler(this.WaitCircle_Resize);
            this.EnabledChanged += new System.EventHandler(this.WaitCircle_EnabledChanged);
            this.ResumeLayout(false);

        }

        private void WaitCircle_EnabledChanged(object sender, EventArgs e)
        {
            if (this.Enabled)
            {
                // Advances one step at once, so re-enabling shows motion without waiting a full
                // interval.
                timer_Tick(null, null);
                _timer.Start();
            }
            else
            {
                _timer.Stop();
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (this.Enabled)
            {
                _activeWedge++;
                // Wraps back to wedge 0 after the last one, so 12 wedges cycle through 0..11.
                if (_activeWedge == this.Wedges) { _activeWedge = 0; }
                this.Invalidate();
            }
        }

        private void WaitCircle_Resize(object sender, EventArgs e)
        {
            // Forcing a square keeps the arcs circular. Changing the size raises Resize again, and
            // on that pass the sides already match.
            if (this.Width > this.Height) { this.Height = this.Width; }
            else if (this.Height > this.Width) { this.Width = this.Height; }
            // Rebuilds the paths for the new size; without this, the wedges would keep their old
            // dimensions.
            calculateWedges();
        }
        #endregion

    }
}
