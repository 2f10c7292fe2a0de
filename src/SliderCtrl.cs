using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;

namespace ZaldeTia {
    /// <summary>
    /// A fixed-height horizontal slider. It holds an integer between PositionMinimum and
    /// PositionMaximum and raises PositionChanged only for user drags.
    /// </summary>
    public class SliderCtrl : System.Windows.Forms.Control {
        /// <summary>
        ///  This overridden method will dispose the components by making a call to the base class's Dispose method.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            if (disposing && _thumbPath != null)
                _thumbPath.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method will be used to initialize the components of the Slider control.
        /// </summary>
        private void InitializeComponent() {
        }

        #region Public Members
        /// <summary>
        /// The Position max value.
        /// </summary>
        private int _maxPosition = 100;

        /// <summary>
        ///  The Slider's PositionMaximum Property. The default is 100.
        /// </summary>
        public int PositionMaximum {
            get { return _maxPosition; }
            set {
                // Setting the maximum below the current minimum throws. To move both bounds
                // upward, set the maximum first; to move them downward, set the minimum first.
                if (value < _minPosition)
                    throw new System.ArgumentOutOfRangeException("Max position cannot be lower than the Min position");
                _maxPosition = value;
                // Shrinking the range pulls the current value back inside it without raising
                // PositionChanged.
                if (_currentPosition > _maxPosition)
                    _currentPosition = _maxPosition;
                // The thumb is placed again for the new range.
                this.PositionCurrent = _currentPosition;

                this.Invalidate();
            }
        }

        /// <summary>
        /// The Position min value.
        /// </summary>
        private int _minPosition;

        /// <summary>
        /// The Slider's PositionMinimum Property. The default is 0.
        /// </summary>
        public int PositionMinimum {
            get { return _minPosition; }
            set {
                // Mirror rule of the maximum setter: setting the minimum above the current maximum
                // throws.
                if (value > _maxPosition)
                    throw new System.ArgumentOutOfRangeException("Min position cannot be greater than the Max position");
                _minPosition = value;
                // Raising the minimum pulls the current value up to it without raising
                // PositionChanged.
                if (_currentPosition < _minPosition)
                    _currentPosition = _minPosition;
                this.PositionCurrent = _currentPosition;

                this.Invalidate();
            }
        }

        /// <summary>
        /// The Position current value.
        /// </summary>
        private int _currentPosition;

        /// <summary>
        /// The Slider's PositionCurrent Property.
        /// </summary>
        public int PositionCurrent {
            get { return _currentPosition; }
            set {
                // Out-of-range values are clamped rather than rejected.
                if (value > _maxPosition)
                    _currentPosition = _maxPosition;
                else if (value < _minPosition)
                    _currentPosition = _minPosition;
                else
                    _currentPosition = value;

                // calculate the position of the thumb
                double percentage = (double)(_currentPosition - _minPosition) / (_maxPosition - _minPosition);
                // This is the inverse of the mapping in calculateThumb. For a value of 50 in
                // 0..100 with Left 0 and Right 150, x is 138 * 0.5 = 69, so the point is 74 and
                // the thumb spans 70..78.
                double x = (this.DisplayRectangle.Right - 7 - (this.DisplayRectangle.Left + 5)) * percentage;
                // A value set in code must not raise PositionChanged. calculateThumb clears this
                // flag again after it runs, so only this one call is silenced.
                this._suppressChangeEvent = true;
                this.calculateThumb(new Point(this.DisplayRectangle.Left + 5 + (int)x));

                this.Invalidate();
            }
        }

        /// <summary>
        /// Overridding the base class's MaximumSize Property which always keeps the 
        /// height of the Control at 13.
        /// </summary>
        public override Size MaximumSize {
            get {
                Size size = base.MaximumSize;
                // Returning 13 from both MinimumSize and MaximumSize locks the height, whatever
                // the designer or caller assigns.
                size.Height = 13;
                return size;
            }
            set {
                Size size = value;
                // The requested height is replaced, so only the width of the assigned size takes
                // effect.
                size.Height = 13;
                base.MaximumSize = size;
            }
        }

        /// <summary>
        /// Overridding the base class's MinimumSize Property which always keeps the 
        /// height of the Control at 13.
        /// </summary>
        public override Size MinimumSize {
            get {
                Size size = base.MinimumSize;
                size.Height = 13;
                return size;
            }
            set {
                Size size = value;
                // As with MaximumSize, only the width of the assigned size is kept.
                size.Height = 13;
                base.MinimumSize = size;
            }
        }

        /// <summary>
        /// The default size of the Control.
        /// </summary>
        protected override Size DefaultSize {
            get { return new Size(50, 13); }
        }
        #endregion

        #region Custom Events


        // Declare the delegate (if using non-generic pattern). 
        public delegate void PositionChangedEventHandler(object o);

        // Declare the event. 
        public event PositionChangedEventHandler PositionChanged;

        // Wrap the event invocation inside a protected method 
        protected void OnPositionChanged() {
            // Raise the event by using the () operator.
            if (PositionChanged != null)
                PositionChanged(this);
        }

        #endregion

        #region Private Members
        /*
         *  < --- Width (150) --- >
         *  #---------------------#
         *  |                     |
         *  |[]-------------------|
         *  |1     5              |     Thumb: make it fit in one pixel high, using triangle hat
         *              6           6   Beam:  make it 5-6 pixel high
         *              |                         ___
         *              |                      __/ \ .
         *               2                  A  | A  |
         *             /   \                |  *   |        Height (13)
         *            1.   1.                7._|_.6
         *            0     2                   8 |9
         *            #-----#                     |
         */

        /// <summary>
        /// The GraphicsPath of the Thumb.
        /// </summary>
        private GraphicsPath _thumbPath = null;

        /// <summary>
        /// The Rectangle of the Thumb. This specifies it's position and size.
        /// </summary>
        private Rectangle _thumbRec = Rectangle.FromLTRB(1, 1, 9, 12);

        /// <summary>
        /// Used to keep track of the current position and last position when the Thumb is dragged.
        /// </summary>
        private Point _previousMousePoint = new Point(0, 0);

        private bool _thumbHovered = false;

        private bool _thumbPressed = false;

        private bool _suppressChangeEvent = false;

        #endregion

        #region Constructor
        /// <summary>
        /// Creates an instance of the SliderCtrl class.
        /// </summary>
        public SliderCtrl()
        {
            this.InitializeComponent();
            // The drawing layout assumes a height of 13: the thumb spans y 1..12 and the track
            // spans y 5..10.
            this.Size = new Size(this.Size.Width, 13);
            // Mono's Windows Forms applies the limits stored in the base class rather than the
            // overrides below, so they are stored there too.
            this.MinimumSize = this.MinimumSize;
            this.MaximumSize = this.MaximumSize;
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.ContainerControl, false);
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Calculates the thumb location (path located inside the control's rectangle given).
        /// </summary>
        /// <param name="p">Point where the thumb should be calculated.</param>
        private void calculateThumb(Point p) {
            int left = _thumbRec.Left;

            // Keeps the 8-pixel-wide thumb inside the control. Below 5 it snaps to the left edge,
            // and from Width - 6 on it sits 3 pixels in from the right edge.
            if (p.X < 5)
                _thumbRec = Rectangle.FromLTRB(1, 1, 9, 12);
            else if (p.X >= (this.DisplayRectangle.Width - 6))
                _thumbRec = Rectangle.FromLTRB(this.DisplayRectangle.Right - 11, 1, this.DisplayRectangle.Right - 3, 12);
            else
                _thumbRec = Rectangle.FromLTRB(p.X - 4, 1, p.X + 4, 12);
            // The path is rebuilt on every call, and painting and hit testing both use it.
            if (_thumbPath != null)
                _thumbPath.Dispose();
            _thumbPath = Tools.SliderChisel(_thumbRec, 2);

            // The value is derived from the thumb only while dragging. Otherwise the thumb follows
            // the value, and the value keeps exactly what the caller set.
            if (this._thumbPressed) {
                // Converts the thumb back to a value. The thumb centre is Right - 4 and the track
                // runs from Left + 5 to Right - 7. With Left 0 and Right 150 the span is 138, so a
                // thumb Right of 73 gives (69 - 5) / 138 ≈ 0.464 and, for 0..100, a value of 46
                // after truncation.
                double x = (double)(_thumbRec.Right - 4 - (this.DisplayRectangle.Left + 5)) / (this.DisplayRectangle.Right - 7 - (this.DisplayRectangle.Left + 5));
                double d = (this._maxPosition - this._minPosition) * x;
                this._currentPosition = this._minPosition + (int)d;
            }

            // The event fires only when the thumb rectangle actually moved sideways. A drag that
            // stays clamped at either end, or a pixel move that doesn't shift the rectangle,
            // raises nothing.
            if (_thumbRec.Left != left && !this._suppressChangeEvent)
                this.OnPositionChanged();
            this._suppressChangeEvent = false;
        }
        #endregion

        /// <summary>
        /// The OnPaint method is used to paint the control.
        /// </summary>
        /// <param name="e">The PaintEventArgs with whose Paint event to call.</param>
        protected override void OnPaint(PaintEventArgs e) {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // The track is a 5-pixel band centred in the 13-pixel height, running almost the full
            // width.
            Rectangle rec = Rectangle.FromLTRB(1, 5, this.DisplayRectangle.Right - 2, 10);
            Render.DrawButton(e.Graphics, rec, Tools.GenerateNormalButtonColors(Tools.FromHex("#C1D5F1")), Corners.All, 3);

            // the control need the rectangle's information for painting the thumb
            // so this method is called before painting to calculate thumb's 
            // position if it has not been calculated yet
            if (this._thumbPath == null)
                this.calculateThumb(new Point(0, 0));

            ButtonColors colors;
            // Pressed takes precedence over hovered, so the drag colour shows even when the hover
            // flag is also set.
            if (this._thumbPressed)
                colors = Tools.GenerateHighlightButtonColors(Tools.FromHex("#F88F2C"));
            else if (this._thumbHovered)
                colors = Tools.GenerateHighlightButtonColors(Tools.FromHex("#FFD646"));
            else
                colors = Tools.GenerateNormalButtonColors(Tools.FromHex("#C1D5F1"));

            using (SolidBrush brush = new SolidBrush(colors.BgOut)) {
                e.Graphics.FillPath(brush, this._thumbPath);
            }
            using (PathGradientBrush brush = new PathGradientBrush(this._thumbPath)) {
                brush.WrapMode = WrapMode.Clamp;
                // Centres the gradient at the bottom middle of the thumb, so the highlight rises
                // from its base.
                brush.CenterPoint = new PointF(Convert.ToSingle(_thumbRec.Left + _thumbRec.Width / 2), Convert.ToSingle(_thumbRec.Bottom));
                brush.CenterColor = colors.BgCenter;
                brush.SurroundColors = new Color[] { colors.BgOut };
                Blend blend = new Blend(4);
                blend.Factors = new float[4] { 1f, 0.75f, 0.25f, 0f };
                blend.Positions = new float[4] { 0f, 0.3f, 0.5f, 1f };
                brush.Blend = blend;

                // If the controls rectangle and the thumb have common area the Blend can paint behind 
                // the controls' rectangle area, so clipping is needed to make sure only the thumb's 
                // rectangle is clipped
                Region clip = e.Graphics.Clip;
                Region thumbReg = new Region(this._thumbPath);
                thumbReg.Intersect(clip);
                // Clips to the bounding rectangle of the thumb's visible area, which keeps the
                // gradient from spilling past the thumb.
                e.Graphics.SetClip(thumbReg.GetBounds(e.Graphics));
                e.Graphics.FillPath(brush, this._thumbPath);
                // Restores the original clip so the border below is drawn unclipped.
                e.Graphics.Clip = clip;
                thumbReg.Dispose();
                clip.Dispose();
            }
            using (Pen pen = new Pen(colors.BorderOut)) {
                e.Graphics.DrawPath(pen, this._thumbPath);
            }
        }

        /// <summary>
        /// The thumb follows the value across the new width.
        /// </summary>
        protected override void OnResize(System.EventArgs e) {
            this.PositionCurrent = _currentPosition;
            base.OnResize(e);
        }

        #region Mouse effects
        #region Mouse Leave Event
        protected override void OnMouseLeave(System.EventArgs e) {
            // While dragging, the hover state is kept even if the pointer leaves, so the pressed
            // colours stay until the button is released.
            if (!this._thumbPressed) {
                this._thumbHovered = false;
                this.Invalidate();
            }
            base.OnMouseLeave(e);
        }
        #endregion

        #region Mouse Down Event
        protected override void OnMouseDown(MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                // A press starts a drag only over the thumb; clicking the track does not move it.
                if (this._thumbHovered) {
                    this._thumbPressed = true;
                    this.Invalidate();
                }
            }
            base.OnMouseDown(e);
        }
        #endregion

        #region Mouse Up Event
        protected override void OnMouseUp(MouseEventArgs e) {
            // Releasing ends the drag; PositionCurrent keeps the last value computed while
            // dragging.
            if (this._thumbPressed) {
                this._thumbPressed = false;
                this.Invalidate();
            }
            base.OnMouseUp(e);
        }
        #endregion

        #region Mouse Move Event
        /// <summary>
        /// The control handles the OnMouseMove event to alter its appearance.
        /// </summary>
        /// <param name="e">The object which holds the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e) {
            if (!this._thumbPressed) {
                // The path is null until the first paint or the first value set, so no hover is
                // reported before then.
                if (this._thumbPath != null && this._thumbPath.IsVisible(e.Location)) {
                    if (!this._thumbHovered) {
                        this._thumbHovered = true;
                        this.Invalidate();
                    }
                } else if (this._thumbHovered) {
                    this._thumbHovered = false;
                    this.Invalidate();
                }
            } else if (e.Location.X != this._previousMousePoint.X) {
                // Passing the raw pointer lets calculateThumb clamp it and recompute the value,
                // since the thumb is pressed.
                this.calculateThumb(e.Location);
                this._previousMousePoint = e.Location;
                this.Invalidate();
            } 

            base.OnMouseMove(e);
        }
        #endregion
        #endregion
    }
}
