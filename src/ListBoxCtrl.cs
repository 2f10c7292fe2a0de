/*
 * A self-drawn WinForms list control that shows rows of cells under columns, with a header strip,
 * its own vertical and horizontal scroll bars, mouse and keyboard selection, header-click sorting,
 * check-box cells and header-drag column resizing. Cells live in the nested RowCollection, Row and
 * RowItem types, and column definitions live in ColumnCollection. Their internal events reach
 * constructor-subscribed handlers, which flag columns for re-measuring, call calculateAllRegions,
 * then calculateVScrollBarRegion and calculateHScrollBarRegion, and invalidate. That order matters
 * because the bar methods read the page sizes and track rectangles that calculateAllRegions sets.
 * Scroll state is _startRow and _hScrollLeftPixel, kept in step with the thumb edges in
 * _scrollBarBottomPosition under the _sync lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZaldeTia
{
    public partial class ListBoxCtrl : Control
    {
        /// <summary>
        /// Public event signatures for the control's own events. Each one is raised by a protected
        /// On… method further down, and those methods are called from the handlers that listen to
        /// the row and column collections.
        /// </summary>
        public delegate void RowSelectionChangedEventHandler(object o);
        public delegate void RowCountChangedEventHandler(object o, Int32 count);
        public delegate void ColumnCountChangedEventHandler(object o, Int32 count);
        /// <summary>
        /// Carries the primary sort column and direction plus the secondary column and direction
        /// kept by RowCollection as a tie-breaker; a column index of -1 means no column.
        /// </summary>
        public delegate void RowsSortedEventHandler(object o, Int32 primaryColumnIndex, Boolean primaryDescending, Int32 secondaryColumnIndex, Boolean secondaryDescending);

        // -------------------- Members -------------------- \\
        RowCollection _rows = new RowCollection();
        /// <summary>
        /// Column order defines cell indexes: _rows[i][j] is the cell of row i drawn under column
        /// j, so every Row must hold at least as many RowItems as there are columns before it is
        /// painted, measured or sorted.
        /// </summary>
        ColumnCollection _cols = new ColumnCollection();
        Boolean _headersVisible = true;
        Boolean _multiSelect = true;
        Boolean _alwaysShowVerticalScrollBar = false;
        Boolean _alwaysShowHorizontalScrollBar = false;
        Int32 _scrollBarCornerRadius = 5;
        Int32 _scrollBarWidth = 16;
        /// <summary>
        /// Index of the first row painted at the top of the list. Scrolling code keeps it between 0
        /// and _rows.Count - _vScrollPageSize, and uses 0 when there are fewer rows than fit on a
        /// page.
        /// </summary>
        Int32 _startRow = 0;
        /// <summary>
        /// Set by a mouse press within 3 px of a header divider and cleared on mouse up; while set,
        /// OnMouseMove resizes column _colBeingResized instead of updating the header cursor.
        /// </summary>
        Boolean _resizing = false;
        Int32 _colBeingResized = -1;
        /// <summary>
        /// Mirror of the row collection's current sort, refreshed by rows_RowsSorted. OnPaint reads
        /// them to draw the header sort arrow, and a header click compares against them to decide
        /// whether to flip direction; column changes reset the column to -1.
        /// </summary>
        Boolean _sortDescending = false;
        Int32 _sortedByColumn = -1;
        /// <summary>
        /// _hoveredCell is the cell under the pointer, maintained by OnMouseMove. _mouseDownCell
        /// snapshots it on a row click, and OnMouseUp flips that cell's Checked flag when the
        /// pointer is still over the same cell.
        /// </summary>
        RowItem _hoveredCell = null;
        RowItem _mouseDownCell = null;
        /// <summary>
        /// _vScrollPageSize counts whole rows that fit below the header; _hScrollPageSize is the
        /// visible content width in pixels. Both are set by calculateAllRegions and used as the
        /// scroll range limits.
        /// </summary>
        Int32 _hScrollPageSize = 0;
        Int32 _vScrollPageSize = 0;
        /// <summary>
        /// The Enabled flags say a bar can scroll because content overflows; the Scrolling flags
        /// say its thumb is being dragged right now (set on a thumb press, cleared on mouse up).
        /// </summary>
        Boolean _vScrollEnabled = false;
        Boolean _hScrollEnabled = false;
        Boolean _vScrolling = false;
        Boolean _hScrolling = false;
        /// <summary>
        /// For each bar: the WButtons rectangle is the full strip including both arrow buttons, the
        /// Area rectangle is the track between the buttons, and the BarRec rectangle is the thumb.
        /// Hit tests in the mouse handlers compare against all three.
        /// </summary>
        Rectangle _vScrollAreaWButtonsRec;
        Rectangle _vScrollAreaRec;
        Rectangle _vScrollBarRec;
        Rectangle _hScrollAreaWButtonsRec;
        Rectangle _hScrollAreaRec;
        Rectangle _hScrollBarRec;
        /// <summary>
        /// Pointer location at the moment a thumb drag began; drag moves are measured as a distance
        /// from this point rather than from the previous move.
        /// </summary>
        Point _scrollingMouseDown = new Point(0, 0);
        /// <summary>
        /// The thumbs are tracked by one edge: Y is the vertical thumb's bottom and X the
        /// horizontal thumb's right. Min is that edge with the thumb at the start of its track, Max
        /// with the thumb at the end, Position is the current edge and PositionLast the edge when a
        /// drag began.
        /// </summary>
        Point _scrollBarBottomMin = new Point(0, 0);
        Point _scrollBarBottomMax = new Point(0, 0);
        Point _scrollBarBottomPosition = new Point(0, 0);
        Point _scrollBarBottomPositionLast = new Point(0, 0);
        /// <summary>
        /// Before the first layout the thumb paths cover a small square outside the control, so
        /// IsVisible hit tests in the mouse handlers cannot match a real pointer location and
        /// painting them shows nothing.
        /// </summary>
        GraphicsPath _vScrollbar = Tools.RoundRectangle(Rectangle.FromLTRB(-100, -100, -50, -50), 0, Corners.None);
        GraphicsPath _hScrollbar = Tools.RoundRectangle(Rectangle.FromLTRB(-100, -100, -50, -50), 0, Corners.None);
        /// <summary>
        /// Arrow-button triangles; calculateAllRegions disposes and rebuilds them whenever a bar is
        /// laid out, and OnPaint fills and outlines them.
        /// </summary>
        GraphicsPath _scrollUpButton = new GraphicsPath();
        GraphicsPath _scrollDownButton = new GraphicsPath();
        GraphicsPath _scrollLeftButton = new GraphicsPath();
        GraphicsPath _scrollRightButton = new GraphicsPath();
        Color _buttonMouseDown = Tools.FromHex("#FFEAAC");
        Color _buttonMouseOver = Tools.FromHex("#F88F2C");
        /// <summary>
        /// Base color of the whole control: fills the background and selected rows, and
        /// calculateColors derives the border and enabled scroll-bar colors from it.
        /// </summary>
        Color _baseColor = Color.FromArgb(161, 199, 223);
        Color _borderColor = Color.FromArgb(50, Color.SteelBlue);

        #region Scroll Area
        Boolean _recalcScrolls = false;

        /// <summary>
        /// Sizes and places the vertical thumb. Thumb height is the visible fraction of the content
        /// times the track height, with a 10 px floor. Example: track with buttons 83 px high, 100
        /// rows of 20 px and a 51 px track give 83 / 2000 × 51 ≈ 2, raised to 10. The method then
        /// sets the bottom-edge limits, lets calculateNewVScrollPosition place the edge from
        /// _startRow, and rebuilds the rounded thumb path.
        /// </summary>
        void calculateVScrollBarRegion()
        {
            lock(_sync){
            #region calculate total height
            // Content starts 2 px below the top border, plus the header strip when headers are
            // shown; this same origin is used by painting and row hit testing.
            Int32 contentTop = 2;
            if (_headersVisible)
                contentTop += _headerHeight;
            Int32 contentBottom = contentTop;

            contentBottom = contentTop + (_rowHeight * _rows.Count);

            // When the horizontal bar is active its height is counted as extra content, so the
            // thumb shrinks to account for the rows hidden behind that bar.
            if (_hScrollEnabled)
                contentBottom += _scrollBarWidth;

            Int32 height = _vScrollAreaRec.Height;
            // Without overflow the thumb keeps the full track height, which leaves Min equal to
            // Max and no travel.
            if (contentBottom - contentTop - 1 > _vScrollAreaWButtonsRec.Height)
                height = (Int32)((Double)_vScrollAreaWButtonsRec.Height / ((Double)_rows.Count * (Double)_rowHeight) * (Double)_vScrollAreaRec.Height);
            // The 10 px floor keeps the thumb large enough to grab when there are many rows.
            if (height < 10)
                height = 10;
            #endregion

            #region calculate top and bottom positions available
            // The bottom edge can travel from Min (thumb touching the track top) to Max (track
            // bottom). Example: track 37..88 with a 10 px thumb gives Min = 88 − (51 − 10) = 47
            // and Max = 88.
            _scrollBarBottomMax.Y = _vScrollAreaRec.Bottom;
            _scrollBarBottomMin.Y = _vScrollAreaRec.Bottom - (_vScrollAreaRec.Height - height);
            #endregion

            // Maps the current _startRow onto a bottom-edge pixel and clamps _startRow so the last
            // page stays full; it must run after Min and Max are set above.
            calculateNewVScrollPosition();

            #region initial position
            // A Y of 0 means the edge has not been placed yet, as on first layout; starting at Min
            // draws the thumb at the top of its track.
            if (_scrollBarBottomPosition.Y == 0)
            {
                _scrollBarBottomPosition.Y = _scrollBarBottomMin.Y;
                _scrollBarBottomPositionLast.Y = _scrollBarBottomMin.Y;
            }
            #endregion

            // The top edge is derived from the bottom and clamped to the track top, so a thumb
            // never draws above the up-arrow button.
            Int32 scrollBarTop = _scrollBarBottomPosition.Y - height;

            if (scrollBarTop < _vScrollAreaRec.Top)
                scrollBarTop = _vScrollAreaRec.Top;

            _vScrollBarRec = Rectangle.FromLTRB(
                _vScrollAreaRec.Left, scrollBarTop,
                _vScrollAreaRec.Right, _scrollBarBottomPosition.Y
            );
            // Each GraphicsPath holds a native GDI+ object, so the old thumb path is disposed
            // before a new one replaces it.
            if (_vScrollbar != null)
                _vScrollbar.Dispose();
            _vScrollbar = Tools.RoundRectangle(_vScrollBarRec, _scrollBarCornerRadius, Corners.All);
            }
        }

        /// <summary>
        /// Horizontal counterpart of calculateVScrollBarRegion. The thumb width is track width
        /// squared over total column width, clamped to 10..track width. Example: a 147 px track and
        /// 300 px of columns give 147 / (300 / 147) ≈ 72 px. The right-edge limits come from it,
        /// calculateNewHScrollPosition places the edge from _hScrollLeftPixel, and the result is
        /// clamped into [Min, Max] before the rounded path is rebuilt.
        /// </summary>
        void calculateHScrollBarRegion()
        {
            lock (_sync)
            {
            #region calculate total width
            Int32 contentRight = 0;
            for (Int32 i = 0; i < _cols.Count; i++)
            {
                // Total content width is the sum of the widths getColumnWidth reports, so
                // auto-sized and single columns count with their measured widths.
                contentRight += getColumnWidth(i);
            }

            // The vertical bar, when shown, takes width from the content area, so it is counted as
            // extra content here.
            if (_vScrollEnabled || _alwaysShowVerticalScrollBar)
                contentRight += _scrollBarWidth;

            Int32 width = _hScrollAreaRec.Width;
            if (contentRight > _hScrollAreaWButtonsRec.Width)
                width = (Int32)(_hScrollAreaRec.Width / ((Double)contentRight / (Double)_hScrollAreaRec.Width));
            if (width < 10)
                width = 10;
            else if (width > _hScrollAreaRec.Width)
                width = _hScrollAreaRec.Width;
            #endregion

            #region calculate top and bottom positions available
            _scrollBarBottomMax.X = _hScrollAreaRec.Right;
            // Example: a track of 17..164 with a 72 px thumb gives Max = 164 and Min = 164 − (147
            // − 72) = 89.
            _scrollBarBottomMin.X = _hScrollAreaRec.Right - (_hScrollAreaRec.Width - width);
            #endregion

            calculateNewHScrollPosition();

            #region initial position
            // Unlike the vertical thumb, the edge is clamped at both ends here, so a column-width
            // change that shrinks the track cannot leave the thumb outside it; the drag origin is
            // moved with it.
            if (_scrollBarBottomPosition.X < _scrollBarBottomMin.X)
            {
                _scrollBarBottomPosition.X = _scrollBarBottomMin.X;
                _scrollBarBottomPositionLast.X = _scrollBarBottomMin.X;
            }
            else if (_scrollBarBottomPosition.X > _scrollBarBottomMax.X)
            {
                _scrollBarBottomPosition.X = _scrollBarBottomMax.X;
                _scrollBarBottomPositionLast.X = _scrollBarBottomMax.X;
            }
            #endregion

            Int32 scrollBarLeft = _scrollBarBottomPosition.X - width;

            if (scrollBarLeft < _hScrollAreaRec.Left)
                scrollBarLeft = _hScrollAreaRec.Left;

            // The old native path is released before the new thumb rectangle and path are built.
            if (_hScrollbar != null)
                _hScrollbar.Dispose();
            _hScrollBarRec = Rectangle.FromLTRB(
                scrollBarLeft, _hScrollAreaRec.Top,
                _scrollBarBottomPosition.X, _hScrollAreaRec.Bottom
            );
            _hScrollbar = Tools.RoundRectangle(_hScrollBarRec, _scrollBarCornerRadius, Corners.All);
            }
        }
        #endregion

        #region Colors
        /// <summary>
        /// Enabled scroll colors start from these initial values; calculateColors overwrites them
        /// from _baseColor once the Color property is set.
        /// </summary>
        Color _scrollColorButtons1 = HSLColor.ColorFromHSLModification(Color.LightSkyBlue, 0, -100, 50);
        Color _scrollColorBar1     = HSLColor.ColorFromHSLModification(Color.LightSkyBlue, 0, -100, 20);
        Color _scrollColorBar2     = HSLColor.ColorFromHSLModification(Color.LightSkyBlue, 0, -100, -30);
        Color _scrollColorArea1    = HSLColor.ColorFromHSLModification(Color.LightSkyBlue, 0, -100, 60);
        Color _scrollColorArea2    = HSLColor.ColorFromHSLModification(Color.LightSkyBlue, 0, -100, 55);

        /// <summary>
        /// The disabled palette is computed once at construction; calculateColors does not touch
        /// these fields, so a new Color leaves the disabled look unchanged.
        /// </summary>
        Color _scrollColorBarBorderDisabled = Color.FromArgb(50, HSLColor.ColorFromHSLModification(Color.SteelBlue, 0, -240, 50));
        Color _scrollColorButtonsBorderDisabled = HSLColor.ColorFromHSLModification(Color.SteelBlue, 0, -240, 50);
        Color _scrollColorButtons1Disabled      = HSLColor.ColorFromHSLModification(HSLColor.ColorFromHSLModification(Color.LightSkyBlue, 0, 0, 20), 0, -240, 50);
        Color _scrollColorButtons2Disabled      = HSLColor.ColorFromHSLModification(Color.LightSkyBlue, 0, -240, 50);
        Color _scrollColorBar1Disabled          = HSLColor.ColorFromHSLModification(HSLColor.ColorFromHSLModification(Color.LightSkyBlue, 0, 0, 20), 0, -240, 50);
        Color _scrollColorBar2Disabled          = HSLColor.ColorFromHSLModification(HSLColor.ColorFromHSLModification(Color.LightSkyBlue, 0, 0, -30), 0, -240, 50);
        Color _scrollColorArea1Disabled         = HSLColor.ColorFromHSLModification(HSLColor.ColorFromHSLModification(Color.LightSkyBlue, 0, 0, 60), 0, -240, 50);
        Color _scrollColorArea2Disabled         = HSLColor.ColorFromHSLModification(HSLColor.ColorFromHSLModification(Color.LightSkyBlue, 0, 0, 55), 0, -240, 50);

        /// <summary>
        /// Re-derives the translucent border color and the five enabled scroll-bar colors from
        /// _baseColor. It is called from the Color setter, not from the constructor.
        /// </summary>
        void calculateColors()
        {             
            _borderColor = Color.FromArgb(70, HSLColor.ColorFromHSLModification(_baseColor, 0, -30, -50));

            _scrollColorButtons1 = HSLColor.ColorFromHSLModification(_baseColor, 0, 0, 50);
            _scrollColorBar1 =     HSLColor.ColorFromHSLModification(_baseColor, 0, 0, 20);
            _scrollColorBar2 =     HSLColor.ColorFromHSLModification(_baseColor, 0, 0, -30);
            _scrollColorArea1 =    HSLColor.ColorFromHSLModification(_baseColor, 0, 0, 60);
            _scrollColorArea2 =    HSLColor.ColorFromHSLModification(_baseColor, 0, 0, 55);
        }

        /// <summary>
        /// Setting the color only recomputes derived colors and repaints; it does not trigger a
        /// layout pass.
        /// </summary>
        public Color Color
        {
            get
            {
                return _baseColor;
            }

            set
            {
                _baseColor = value;
                calculateColors();
                Invalidate();
            }
        }
        #endregion

        #region Misc
        /// <summary>
        /// Identifies which scroll-bar part the pointer is over or was pressed on. Other stands for
        /// header, rows or any non-scroll area; None means no press is active or the pointer has
        /// left the control.
        /// </summary>
        enum Piece
        {
            ScrollButtonUp = 0,
            ScrollButtonDown = 1,
            ScrollPageUp = 2,
            ScrollPageDown = 3,
            ScrollBarVertical = 4,

            ScrollButtonLeft = 5,
            ScrollButtonRight = 6,
            ScrollPageLeft = 7,
            ScrollPageRight = 8,
            ScrollBarHorizontal = 9,

            Other = 10,
            None = 11
        }

        /// <summary>
        /// Painting combines the two fields: an arrow uses the hover color when nothing is pressed
        /// and the pointer is over it, and the pressed color when it was pressed and is still
        /// hovered; other states use the idle color.
        /// </summary>
        Piece _hoveringOver = Piece.None;
        Piece _mouseDownOver = Piece.None;
        /// <summary>
        /// Row and header heights are fixed at 20 px; page size, hit testing, painting and the
        /// thumb proportions all divide or step by these values.
        /// </summary>
        Int32 _rowHeight = 20;
        Int32 _headerHeight = 20;

        /// <summary>
        /// Guards the layout fields shared by the layout methods and OnPaint. C# lock is re-entrant
        /// on the same thread, which the nested calls rely on: calculateVScrollBarRegion locks and
        /// then calls calculateNewVScrollPosition, which locks again, and calculateAllRegions calls
        /// itself while holding the lock.
        /// </summary>
        private readonly Object _sync = new Object();

        /// <summary>
        /// Wires the row and column collection events to the handlers below, sets the painting
        /// styles, and runs a first layout. The layout uses the designer size, so the control is
        /// usable before any resize.
        /// </summary>
        public ListBoxCtrl()
        {
            InitializeComponent();

            // subscribe to method events
            _rows.RowsCleared += new RowCollection.RowsClearedEventHandler(rows_RowsCleared);
            _rows.RowAdded += new RowCollection.RowAddedEventHandler(rows_RowAdded);
            _rows.RowRemoved += new RowCollection.RowRemovedEventHandler(rows_RowRemoved);
            _rows.RowItemAdded += new RowCollection.RowItemAddedEventHandler(rows_RowItemAdded);
            _rows.RowItemRemoved += new RowCollection.RowItemRemovedEventHandler(rows_RowItemRemoved);
            _rows.RowSelectionChanged += new RowCollection.RowSelectionChangedEventHandler(rows_RowSelectionChanged);
            _rows.RowTextChanged += new RowCollection.RowTextChangedEventHandler(rows_RowTextChanged);
            _rows.RowsSorted += new RowCollection.RowsSortedEventHandler(rows_RowsSorted);

            _cols.ColumnAdded += new ColumnCollection.ColumnAddedEventHandler(cols_ColumnAdded);
            _cols.ColumnRemoved += new ColumnCollection.ColumnRemovedEventHandler(cols_ColumnRemoved);
            _cols.ColumnsCleared += new ColumnCollection.ColumnsClearedEventHandler(cols_ColumnsCleared);

            // enable reduced flicker
            SetStyle(ControlStyles.ResizeRedraw, true);
            // With UserPaint and AllPaintingInWmPaint, all drawing happens in OnPaint with no
            // separate background erase; DoubleBuffer draws through an off-screen buffer to avoid
            // flicker, and ResizeRedraw repaints the whole control on every resize.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.ContainerControl, false);

            // calculateAllRegions first, because the two bar methods need the track rectangles and
            // page sizes it produces.
            calculateAllRegions();
            calculateVScrollBarRegion();
            calculateHScrollBarRegion();
        }
        #endregion



        #region Calculations

        #region Calculate Scroll Areas

        #region Column Width (and autosize)
        /// <summary>
        /// Picks which stored width applies: AutoSizedWidth when the column auto-sizes or is the
        /// only column, otherwise Width. setColumnWidth and checkAutoSize test the same condition,
        /// so reads, writes and re-measuring touch the same field.
        /// </summary>
        int getColumnWidth(int colIndex)
        {
            if (_cols[colIndex].AutoSizeWidth || _cols.Count == 1)
                return _cols[colIndex].AutoSizedWidth;
            else
                return _cols[colIndex].Width;
        }
        /// <summary>
        /// Writes whichever width getColumnWidth reads. Width clamps values below 15, while
        /// AutoSizedWidth stores the value unchanged.
        /// </summary>
        void setColumnWidth(int colIndex, int value)
        {
            if (_cols[colIndex].AutoSizeWidth || _cols.Count == 1)
                _cols[colIndex].AutoSizedWidth = value;
            else
                _cols[colIndex].Width = value;
        }
        /// <summary>
        /// Measures the rendered width of every cell text in the column, each with its own font
        /// style, adds 6 px padding and stores the maximum as AutoSizedWidth. With no rows the
        /// width becomes 0. Reading Handle creates the window handle if needed, and every row must
        /// have a cell at colIndex.
        /// </summary>
        void adjustColumnWidth(int colIndex)
        {
            Int32 maxWidth = 0;
            Graphics g = Graphics.FromHwnd(this.Handle);
            for (int i = 0; i < _rows.Count; i++)
            {
                Font font = mergeFontStyles(Font, _rows[i][colIndex].FontStyle);
                Int32 textWidth = (Int32)g.MeasureString(_rows[i][colIndex].Text, font).Width + 6;
                // Only fonts that mergeFontStyles created are disposed; the control's Font is
                // shared and must stay alive. The reference comparison works because
                // mergeFontStyles returns the same object when no new style applies.
                if (font != Font)
                    font.Dispose();
                if (textWidth > maxWidth)
                    maxWidth = textWidth;
            }
            g.Dispose();
            _cols[colIndex].AutoSizedWidth = maxWidth;
            _cols[colIndex].NeedsResized = false;
        }

        /// <summary>
        /// Returns coreFont itself when the cell has no style or the same style; otherwise it
        /// returns a new Font that the caller owns and must dispose. The cell style replaces the
        /// base style rather than adding to it: a Bold control font with an Italic cell gives
        /// Italic only.
        /// </summary>
        Font mergeFontStyles(Font coreFont, System.Drawing.FontStyle? newStyles)
        {
            if (!newStyles.HasValue || coreFont.Style == newStyles.Value)
                return coreFont;

            Font mergedFont = new Font(coreFont, newStyles.Value);

            return mergedFont;
        }
        /// <summary>
        /// Re-measures flagged columns that use the auto width, so a column is measured once per
        /// change instead of on every layout pass.
        /// </summary>
        void checkAutoSize()
        {
            for (int i = 0; i < _cols.Count; i++)
            {
                if (_cols[i].AutoSizeWidth || _cols.Count == 1)
                {
                    if (_cols[i].NeedsResized)
                    {
                        adjustColumnWidth(i);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Decides which scroll bars are shown and active, computes both page sizes, the track
        /// rectangles and the arrow-button paths. The vertical step tests overflow against
        /// _hScrollPageSize from the previous pass. If the horizontal active state changes, the
        /// method runs again from the top with the updated page size and returns. The thumbs are
        /// not touched here; the two bar methods must follow.
        /// </summary>
        void calculateAllRegions()
        {
            lock (_sync)
            {
            checkAutoSize();
            // recalc scrollbar visibility
            Boolean hScrollEnabledOld = _hScrollEnabled;
            // Both flags are recomputed from scratch each pass; the old horizontal state is kept
            // only to detect a change that requires a second pass.
            _vScrollEnabled = false;
            _hScrollEnabled = false;
            Int32 contentTop = 2;
            if (_headersVisible)
                contentTop += _headerHeight;
            Int32 contentBottom = contentTop;

            #region calculate total width/height
            contentBottom = contentTop + (_rowHeight * _rows.Count);

            Int32 contentRight = 0;
            for (Int32 i = 0; i < _cols.Count; i++)
            {
                contentRight += getColumnWidth(i);
            }
            #endregion

            // visibleWidth holds a vertical measure: the display height less 2 border pixels,
            // reduced below by the bar height when the horizontal bar is shown.
            Rectangle workingArea = this.DisplayRectangle;
            // add borders
            Int32 visibleWidth = workingArea.Height - 2;

            #region calculate page sizes/visibiles
            // calculate available height
            if (contentRight > _hScrollPageSize || _alwaysShowHorizontalScrollBar)
            {
                // Whole rows that fit between content top and the horizontal bar. Example: 106 px
                // tall with headers (content top 22) and a 16 px bar gives (106 − 22 − 16) / 20 =
                // 3 rows; without the bar, 84 / 20 = 4.
                _vScrollPageSize = (DisplayRectangle.Height - contentTop - _scrollBarWidth) / _rowHeight;
                visibleWidth -= _scrollBarWidth;
            }
            else
                _vScrollPageSize = (DisplayRectangle.Height - contentTop) / _rowHeight;
            // The vertical strip is laid out when rows overflow or the always-show flag is set,
            // but _vScrollEnabled is true only when rows actually reach the bottom, so an
            // always-shown bar without overflow is drawn in the disabled style.
            if (contentBottom > visibleWidth || _alwaysShowVerticalScrollBar)
            {
                _vScrollEnabled = contentBottom >= visibleWidth;
                Int32 vScrollWButtonTop;

                // calculate available width
                if (contentRight > _hScrollPageSize || _alwaysShowHorizontalScrollBar)
                {
                    // With the horizontal bar shown, the vertical strip stops one bar width above
                    // the bottom to leave the corner square free, and the track loses one more bar
                    // width at each end for the arrow buttons.
                    vScrollWButtonTop = contentTop - 1;
                    _vScrollAreaWButtonsRec = Rectangle.FromLTRB(
                        DisplayRectangle.Right - _scrollBarWidth - 2, vScrollWButtonTop,
                        DisplayRectangle.Right - 2, DisplayRectangle.Bottom - 2 - _scrollBarWidth
                    );
                    _vScrollAreaRec = Rectangle.FromLTRB(
                        DisplayRectangle.Right - _scrollBarWidth - 2, vScrollWButtonTop + _scrollBarWidth,
                        DisplayRectangle.Right - 2, DisplayRectangle.Bottom - 2 - _scrollBarWidth * 2
                    );
                }
                else
                {
                    // Example: a 182 × 106 control with headers and no horizontal bar gives a
                    // strip of (164, 21)–(180, 104) and a track of (164, 37)–(180, 88).
                    vScrollWButtonTop = contentTop - 1;
                    _vScrollAreaWButtonsRec = Rectangle.FromLTRB(
                        DisplayRectangle.Right - _scrollBarWidth - 2, vScrollWButtonTop,
                        DisplayRectangle.Right - 2, DisplayRectangle.Bottom - 2
                    );
                    _vScrollAreaRec = Rectangle.FromLTRB(
                        DisplayRectangle.Right - _scrollBarWidth - 2, vScrollWButtonTop + _scrollBarWidth,
                        DisplayRectangle.Right - 2, DisplayRectangle.Bottom - 2 - _scrollBarWidth
                    );
                }
                if (_scrollUpButton != null)
                    _scrollUpButton.Dispose();
                _scrollUpButton = new GraphicsPath();
                // The up arrow is a triangle scaled from the bar width. For a 16 px bar the apex
                // sits 8 px in and 3 px below the strip top (16 / 5.333), and the base runs 10 px
                // down (16 / 1.6) from 4 px in to 4 px short of the right edge.
                _scrollUpButton.AddLine(_vScrollAreaWButtonsRec.Left + (_scrollBarWidth / 2f),
                                        _vScrollAreaWButtonsRec.Top + (_scrollBarWidth / 5.333f),
                                        _vScrollAreaWButtonsRec.Right - (_scrollBarWidth / 4f),
                                        _vScrollAreaWButtonsRec.Top + (_scrollBarWidth / 1.6f));
                _scrollUpButton.AddLine(_vScrollAreaWButtonsRec.Right - (_scrollBarWidth / 4f),
                                        _vScrollAreaWButtonsRec.Top + (_scrollBarWidth / 1.6f),
                                        _vScrollAreaWButtonsRec.Left + (_scrollBarWidth / 4f),
                                        _vScrollAreaWButtonsRec.Top + (_scrollBarWidth / 1.6f));
                _scrollUpButton.AddLine(_vScrollAreaWButtonsRec.Left  + (_scrollBarWidth / 4f),
                                        _vScrollAreaWButtonsRec.Top + (_scrollBarWidth / 1.6f),
                                        _vScrollAreaWButtonsRec.Left + (_scrollBarWidth / 2f),
                                        _vScrollAreaWButtonsRec.Top + (_scrollBarWidth / 5.333f));
                _scrollUpButton.CloseFigure();
                
                if (_scrollDownButton != null)
                    _scrollDownButton.Dispose();
                _scrollDownButton = new GraphicsPath();
                // The down arrow mirrors the up arrow against the strip bottom, using the same
                // fractions of the bar width.
                _scrollDownButton.AddLine(_vScrollAreaWButtonsRec.Left + (_scrollBarWidth / 2f),
                                          _vScrollAreaWButtonsRec.Bottom - (_scrollBarWidth / 5.333f),
                                          _vScrollAreaWButtonsRec.Right - (_scrollBarWidth / 4f),
                                          _vScrollAreaWButtonsRec.Bottom - (_scrollBarWidth / 1.6f));
                _scrollDownButton.AddLine(_vScrollAreaWButtonsRec.Right - (_scrollBarWidth / 4f),
                                          _vScrollAreaWButtonsRec.Bottom - (_scrollBarWidth / 1.6f),
                                          _vScrollAreaWButtonsRec.Left + (_scrollBarWidth / 4f),
                                          _vScrollAreaWButtonsRec.Bottom - (_scrollBarWidth / 1.6f));
                _scrollDownButton.AddLine(_vScrollAreaWButtonsRec.Left  + (_scrollBarWidth / 4f),
                                          _vScrollAreaWButtonsRec.Bottom - (_scrollBarWidth / 1.6f),
                                          _vScrollAreaWButtonsRec.Left + (_scrollBarWidth / 2f),
                                          _vScrollAreaWButtonsRec.Bottom - (_scrollBarWidth / 5.333f));
                _scrollDownButton.CloseFigure();
            }

            // Visible content width: display width less 4 border pixels, minus the bar width when
            // the vertical bar is shown. Example: 182 − 4 − 16 = 162.
            if (contentBottom > DisplayRectangle.Height - 2 || _alwaysShowVerticalScrollBar)
                _hScrollPageSize = DisplayRectangle.Width - 4 - _scrollBarWidth;
            else
                _hScrollPageSize = DisplayRectangle.Width - 4;
            if (contentRight > _hScrollPageSize || _alwaysShowHorizontalScrollBar)
            {
                // _hScrollEnabled is true only for real overflow; an always-shown bar without
                // overflow is laid out but drawn disabled.
                _hScrollEnabled = contentRight > _hScrollPageSize;
                if (hScrollEnabledOld != _hScrollEnabled)
                {
                    // A changed horizontal state changes the vertical page size and strip height,
                    // so the whole layout is redone with the new state before anything else is
                    // built.
                    calculateAllRegions();
                    return;
                }
                else
                {
                    Int32 hScrollWButtonRight;

                    // The horizontal strip runs from 1 px inside the left border to the right
                    // border, or stops a bar width earlier when the vertical bar occupies the
                    // corner; the track drops one bar width at each end for the arrows.
                    if (contentBottom > DisplayRectangle.Height - 2 || _alwaysShowVerticalScrollBar)
                    {
                        _hScrollPageSize = DisplayRectangle.Width - 4 - _scrollBarWidth;
                        hScrollWButtonRight = DisplayRectangle.Right - 2 - _scrollBarWidth;
                        _hScrollAreaWButtonsRec = Rectangle.FromLTRB(
                             DisplayRectangle.Left + 1, DisplayRectangle.Bottom - _scrollBarWidth - 2,
                             hScrollWButtonRight, DisplayRectangle.Bottom - 2
                        );
                        _hScrollAreaRec = Rectangle.FromLTRB(
                            DisplayRectangle.Left + 1 + _scrollBarWidth, DisplayRectangle.Bottom - _scrollBarWidth - 2,
                            hScrollWButtonRight - _scrollBarWidth, DisplayRectangle.Bottom - 2
                        );
                    }
                    else
                    {
                        _hScrollPageSize = DisplayRectangle.Width - 4;
                        hScrollWButtonRight = DisplayRectangle.Right - 2;
                        _hScrollAreaWButtonsRec = Rectangle.FromLTRB(
                             DisplayRectangle.Left + 1, DisplayRectangle.Bottom - _scrollBarWidth - 2,
                             hScrollWButtonRight, DisplayRectangle.Bottom - 2
                        );
                        _hScrollAreaRec = Rectangle.FromLTRB(
                           DisplayRectangle.Left + 1 + _scrollBarWidth, DisplayRectangle.Bottom - _scrollBarWidth - 2,
                           hScrollWButtonRight - _scrollBarWidth, DisplayRectangle.Bottom - 2
                        );
                    }

                    if (_scrollLeftButton != null)
                        _scrollLeftButton.Dispose();
                    _scrollLeftButton = new GraphicsPath();
                    _scrollLeftButton.AddLine(_hScrollAreaWButtonsRec.Left + (_scrollBarWidth / 5.333f),
                                              _hScrollAreaWButtonsRec.Top + (_scrollBarWidth / 2f),
                                              _hScrollAreaWButtonsRec.Left + (_scrollBarWidth / 1.6f),
                                              _hScrollAreaWButtonsRec.Top + (_scrollBarWidth / 4f));
                    _scrollLeftButton.AddLine(_hScrollAreaWButtonsRec.Left + (_scrollBarWidth / 1.6f),
                                              _hScrollAreaWButtonsRec.Top + (_scrollBarWidth / 4f),
                                              _hScrollAreaWButtonsRec.Left + (_scrollBarWidth / 1.6f),
                                              _hScrollAreaWButtonsRec.Bottom - (_scrollBarWidth / 4f));
                    _scrollLeftButton.AddLine(_hScrollAreaWButtonsRec.Left + (_scrollBarWidth / 1.6f),
                                              _hScrollAreaWButtonsRec.Bottom - (_scrollBarWidth / 4f),
                                              _hScrollAreaWButtonsRec.Left + (_scrollBarWidth / 5.333f),
                                              _hScrollAreaWButtonsRec.Top + (_scrollBarWidth / 2f));
                    _scrollLeftButton.CloseFigure();

                    if (_scrollRightButton != null)
                        _scrollRightButton.Dispose();
                    _scrollRightButton = new GraphicsPath();
                    // The right arrow mirrors the left one against the strip's right edge.
                    _scrollRightButton.AddLine(_hScrollAreaWButtonsRec.Right - (_scrollBarWidth / 5.333f),
                                               _hScrollAreaWButtonsRec.Top + (_scrollBarWidth / 2f),
                                               _hScrollAreaWButtonsRec.Right - (_scrollBarWidth / 1.6f),
                                               _hScrollAreaWButtonsRec.Top + (_scrollBarWidth / 4f));
                    _scrollRightButton.AddLine(_hScrollAreaWButtonsRec.Right - (_scrollBarWidth / 1.6f),
                                               _hScrollAreaWButtonsRec.Top + (_scrollBarWidth / 4f),
                                               _hScrollAreaWButtonsRec.Right - (_scrollBarWidth / 1.6f),
                                               _hScrollAreaWButtonsRec.Bottom - (_scrollBarWidth / 4f));
                    _scrollRightButton.AddLine(_hScrollAreaWButtonsRec.Right - (_scrollBarWidth / 1.6f),
                                               _hScrollAreaWButtonsRec.Bottom - (_scrollBarWidth / 4f),
                                               _hScrollAreaWButtonsRec.Right - (_scrollBarWidth / 5.333f),
                                               _hScrollAreaWButtonsRec.Top + (_scrollBarWidth / 2f));
                    _scrollRightButton.CloseFigure();
                }
            }
            else
                _hScrollLeftPixel = 0;
            #endregion
            }
        }
        #endregion

        #region calculate scroll bar region positions
        /// <summary>
        /// Converts _startRow into the thumb's bottom pixel. Row 0 maps to Min and the last full
        /// page maps to Max. Otherwise every pixel in between is scanned, keeping the last one
        /// whose proportional row equals _startRow. Example: Min 47, Max 88, 24 rows and 4 per page
        /// (last start 20), start 10: pixels 68 and 69 give row 10, so the edge becomes 69. If no
        /// pixel maps to the row, the edge stays where it was.
        /// </summary>
        void calculateNewVScrollPosition()
        {
            lock (_sync)
            {
            // A zero-height strip means no vertical layout has been done yet, so there is nothing
            // to map onto.
            if (_vScrollAreaWButtonsRec.Height == 0)
                return;

            if (_startRow == 0)
                _scrollBarBottomPosition.Y = _scrollBarBottomMin.Y;
            else if (_startRow == _rows.Count - _vScrollPageSize)
                _scrollBarBottomPosition.Y = _scrollBarBottomMax.Y;
            else
            {
                Int32 range = _scrollBarBottomMax.Y - _scrollBarBottomMin.Y;
                for (Int32 i = _scrollBarBottomMin.Y; i < _scrollBarBottomMax.Y; i++)
                {
                    Int32 rangeBreak = _scrollBarBottomMax.Y - i;
                    Double percentAmount = (Double)(range - rangeBreak) / (Double)range;
                    if (_startRow == (Int32)((_rows.Count - _vScrollPageSize) * percentAmount))
                        _scrollBarBottomPosition.Y = i;

                }
            }            

            // Keeps the page full: if scrolling would show past the last row, start moves back to
            // Count − page, or to 0 when fewer rows than a page exist.
            if (_startRow + _vScrollPageSize > _rows.Count)
            {
                if (_rows.Count - _vScrollPageSize < 0)
                    _startRow = 0;
                else
                    _startRow = _rows.Count - _vScrollPageSize;
            }
            }
        }

        /// <summary>
        /// Pixel distance that all columns and headers are shifted left by horizontal scrolling; 0
        /// shows the first column at the left edge.
        /// </summary>
        int _hScrollLeftPixel = 0;
        /// <summary>
        /// Horizontal counterpart: places the thumb's right edge from _hScrollLeftPixel. An offset
        /// of zero or less snaps to the left end. An offset at or past totalRight −
        /// _hScrollPageSize snaps to the right end and is held at that offset.
        /// </summary>
        void calculateNewHScrollPosition()
        {
            lock (_sync)
            {
            if (_hScrollAreaWButtonsRec.Width <= 0)
                return;

            // The total is recomputed from the live column widths on each call, so a resized
            // column is reflected immediately.
            Int32 totalRight = 0;
            for (Int32 i = 0; i < _cols.Count; i++)
            {
                totalRight += getColumnWidth(i);
            }

            if (_hScrollLeftPixel <= 0)
                _scrollBarBottomPosition.X = _scrollBarBottomMin.X;
            else if (_hScrollLeftPixel >= totalRight - _hScrollPageSize)
            {
                _scrollBarBottomPosition.X = _scrollBarBottomMax.X;
                _hScrollLeftPixel = totalRight - _hScrollPageSize;
            }
            else
            {
                // Middle case: scans the track keeping the last pixel whose proportional offset
                // does not exceed _hScrollLeftPixel. Example: Min 89, Max 164, columns 300 px,
                // page 178 (offset range 122), offset 61: pixel 127 maps to 61 and 128 to 63, so
                // the edge becomes 127.
                Int32 range = _scrollBarBottomMax.X - _scrollBarBottomMin.X;
                for (Int32 i = _scrollBarBottomMin.X; i < _scrollBarBottomMax.X; i++)
                {
                    Int32 rangeBreak = _scrollBarBottomMax.X - i;
                    Double percentAmount = (Double)(range - rangeBreak) / (Double)range;
                    if (percentAmount == 0)
                        _scrollBarBottomPosition.X = _scrollBarBottomMin.X;
                    else if (_hScrollLeftPixel >= (Int32)((totalRight - _hScrollPageSize) * percentAmount))
                        _scrollBarBottomPosition.X = i;

                }
            }
            }
        }

        /// <summary>
        /// Inverse of calculateNewVScrollPosition, used while dragging: the bottom edge's fraction
        /// of its travel times the last start row, truncated. Example: edge 69 with Min 47, Max 88
        /// and last start 20 gives 22 / 41 × 20 ≈ 10.7, so row 10. The result is capped at Count −
        /// page.
        /// </summary>
        void calculateStartRow()
        {
            Int32 counter1 = _scrollBarBottomMax.Y - _scrollBarBottomPosition.Y;
            Int32 counter2 = _scrollBarBottomMax.Y - _scrollBarBottomMin.Y;
            Double percentAmount = (Double)(counter2 - counter1) / (Double)counter2;
            _startRow = (Int32)((_rows.Count - _vScrollPageSize) * percentAmount);

            if (_startRow > _rows.Count - _vScrollPageSize)
                _startRow = _rows.Count - _vScrollPageSize;
        }

        /// <summary>
        /// Inverse of calculateNewHScrollPosition, used while dragging: the right edge's fraction
        /// of its travel times the scrollable offset range. Example: edge 127 with Min 89, Max 164
        /// and range 122 gives 38 / 75 × 122 ≈ 61.8, so 61 px. The result is capped at total width
        /// − page.
        /// </summary>
        void calculateLeftPixel()
        {
            if (!_hScrollEnabled)
                _hScrollLeftPixel = 0;

            Int32 totalRight = 0;
            for (Int32 i = 0; i < _cols.Count; i++)
            {
                totalRight += getColumnWidth(i);
            }
            Int32 counter1 = _scrollBarBottomMax.X - _scrollBarBottomPosition.X;
            Int32 counter2 = _scrollBarBottomMax.X - _scrollBarBottomMin.X;
            Double percentAmount = (Double)(counter2 - counter1) / (Double)counter2;
            _hScrollLeftPixel = (Int32)((totalRight - _hScrollPageSize) * percentAmount);

            if (_hScrollLeftPixel > totalRight - _hScrollPageSize)
                _hScrollLeftPixel = totalRight - _hScrollPageSize;
        }
        #endregion

        #region String and x to column index operations
        /// <summary>
        /// Shortens text to fit a box on one line, adding an ellipsis. The first pass keeps one
        /// character fewer than the measured fit, trims trailing white space and adds "…"; up to
        /// two further passes each drop one more character. Example: "Description" with 7
        /// characters fitting becomes "Descri…", then "Descr…" and "Desc…" if still too wide. Null
        /// gives an empty string.
        /// </summary>
        String trimToFit(String text, Size size, Font font, Graphics g)
        {
            if (text == null)
                return String.Empty;

            int fits;
            int lines;
            String outputStr = text;

            // NoWrap keeps the measurement to a single line, so fits is the count of characters
            // that fit on that line within the box.
            g.MeasureString(outputStr, font, size, new StringFormat(StringFormatFlags.NoWrap), out fits, out lines);
            if (fits < outputStr.Length)
            {
                outputStr = outputStr.Substring(0, Math.Max(fits - 1, 0)).TrimEnd(new Char[]{}) + "…";
                g.MeasureString(outputStr, font, size, new StringFormat(StringFormatFlags.NoWrap), out fits, out lines);
                if (fits < outputStr.Length)
                {
                    outputStr = outputStr.Substring(0, Math.Max(outputStr.Length - 2, 0)) + "…";
                    g.MeasureString(outputStr, font, size, new StringFormat(StringFormatFlags.NoWrap), out fits, out lines);
                    if (fits < outputStr.Length)
                        outputStr = outputStr.Substring(0, Math.Max(outputStr.Length - 2, 0)) + "…";
                }
            }

            return outputStr;
        }

        /// <summary>
        /// Maps an x position to a column index. Columns are laid out from x = 2 minus the scroll
        /// offset, and a column claims x from its left through its right edge inclusive. x at or
        /// right of the vertical bar, or beyond the last column, gives -1. Example: widths 150 and
        /// 100 with no scroll: x = 152 gives 0 and x = 153 gives 1.
        /// </summary>
        Int32 translateXtoColumn(Int32 xPos)
        {
            Int32 left = -_hScrollLeftPixel + 2;

            for (int i = 0; i < _cols.Count; i++)
            {
                if (xPos >= left && xPos <= left + getColumnWidth(i))
                {
                    Int32 rightMinus = 0;
                    if (_vScrollEnabled)
                        rightMinus = _scrollBarWidth;
                    if (xPos <= DisplayRectangle.Right - 3 - rightMinus)
                        return i;
                    else
                        break;
                }
                left += getColumnWidth(i);
            }
            return -1;
        }

        /// <summary>
        /// Finds the column whose right divider lies within 3 px of x, for resizing. Dividers are
        /// measured from x = 0 minus the scroll offset. Example: widths 150 and 100 with no scroll:
        /// x from 147 to 153 gives 0, and from 247 to 253 gives 1; elsewhere it returns -1.
        /// </summary>
        Int32 translateXtoColumnBar(Int32 xPos)
        {
            Int32 left = -_hScrollLeftPixel;

            for (int i = 0; i < _cols.Count; i++)
            {
                if (xPos >= left + getColumnWidth(i) - 3 && xPos <= left + getColumnWidth(i) + 3)
                {
                    return i;
                }
                left += getColumnWidth(i);
            }
            return -1;
        }
        #endregion
        #endregion

        #region Paint method

        /// <summary>
        /// Paints everything in one locked pass, in order: rounded background, visible rows with
        /// their cells, focus rectangle, borders, headers, the two scroll bars with arrows, and the
        /// corner square. Later steps paint over earlier ones, so headers and bars cover rows that
        /// extend under them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            lock (_sync)
            {
            // whole control
            using (Brush b = new SolidBrush(_baseColor))
            {
                Rectangle r = Rectangle.FromLTRB(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 1);
                GraphicsPath rp = Tools.RoundRectangle(r, 3, Corners.All);

                e.Graphics.FillPath(b, rp);
                rp.Dispose();
            }

            // The left-scroll paths subtract fixed steps, so the offset can be negative here;
            // painting floors it at zero.
            if (_hScrollLeftPixel < 0)
                _hScrollLeftPixel = 0;

            #region Rows
            Int32 rowTop = 2;
            if (_headersVisible)
                rowTop += _headerHeight;
            Int32 rowBottom = rowTop;

            // Starts as the whole display rectangle, meaning no focused row was painted; the focus
            // border step compares against this value.
            Rectangle focusedRowRec = this.DisplayRectangle;
            Color selectedBorderColor = Color.FromArgb(100, Tools.FromHex("#15428B"));

            // then draw in text entries
            for (Int32 i = _startRow; i < _startRow + _vScrollPageSize + 1; i++)
                {
                     // The loop paints one slot more than the page size so a partly visible bottom
                     // row still appears. Slots past the last row get an empty row panel, and the
                     // check at the cell loop skips their cells.
                     Int32 vscrollWidth = 0;
                    if (_vScrollEnabled || _alwaysShowVerticalScrollBar)
                        vscrollWidth = _scrollBarWidth;
                    rowBottom += _rowHeight;
                    Rectangle rowRec = Rectangle.FromLTRB(1, rowTop, this.DisplayRectangle.Right - vscrollWidth - 2, rowBottom);
                    // A lone column is stretched to the row's width, so its text can run across
                    // the whole row. Example: Right 182 with no vertical bar gives a row right of
                    // 180 and a width of 178.
                    if (_cols.Count == 1 && _cols[0].AutoSizedWidth < rowRec.Right)
                        _cols[0].AutoSizedWidth = rowRec.Right-2;

                    Color color = Color.Black;
                    // Selected rows use the base color; others alternate between more and less
                    // opaque white by index parity. SelectionContains returns false for slots past
                    // the last row.
                    if (_rows.SelectionContains(i))
                    {
                        color = _baseColor;
                    }
                    else if (i % 2 == 0)
                    {
                        color = Color.FromArgb(200, Color.White);

                    }
                    else
                    {
                        color = Color.FromArgb(150, Color.White);
                    }

                    if (_rows.FocusedRow == i)
                    {
                        focusedRowRec = rowRec;
                    }
                    Render.DrawPanel(e.Graphics, rowRec, color, true, 0);

                    // The cell area sits 1 px inside the row panel on each side.
                    rowRec = Rectangle.FromLTRB(2, rowTop, this.DisplayRectangle.Right - vscrollWidth - 3, rowBottom);

                    rowTop += _rowHeight;
                    // Cells are drawn only for rows whose top lies at or above the horizontal
                    // track top, or for any row when the horizontal bar is inactive.
                    if (rowTop - _rowHeight <= _hScrollAreaRec.Top || !_hScrollEnabled)
                    { 
                    Int32 left = rowRec.Left - _hScrollLeftPixel;
                    if (i >= _rows.Count)
                        continue;
                    for (Int32 j = 0; j < _cols.Count; j++)
                    {
                        Int32 colWidth = getColumnWidth(j);
                        
                        // Columns scrolled completely off the left are skipped, but their widths
                        // still advance the left position so later columns land correctly.
                        if (left + colWidth - 2 < rowRec.Left)
                        {
                            left += colWidth;
                            continue;
                        }

                        // Drawing stops at the first column that would start beyond the visible
                        // content width.
                        if (left + 2 >= _hScrollPageSize)
                            break;

                        Font font = mergeFontStyles(Font, _rows[i][j].FontStyle);
                        Int32 right = left + colWidth - 2;
                        Rectangle content = Rectangle.FromLTRB(left + 2, rowRec.Top, right, rowRec.Bottom);


                        // Text color: the cell's own color if set, else black; a disabled control
                        // overrides both with dim gray.
                        Color rowColor = Color.Black;
                        if (_rows[i][j].Color != null)
                            rowColor = _rows[i][j].Color.Value;
                        if(!this.Enabled)
                            rowColor = Color.DimGray;

                        if (_cols[j].Type == Column.ColumnType.Label)
                        {
                            // Label text is drawn into an off-screen bitmap sized to the cell and
                            // then copied with clipping, so long text cannot spill into
                            // neighbouring cells. Trimming with an ellipsis applies only when
                            // there is more than one column.
                            Bitmap b = new Bitmap(content.Width, content.Height);
                            Graphics g = Graphics.FromImage(b);
                            String text = _rows[i][j].Text;
                            if (_cols.Count != 1)
                                text = trimToFit(_rows[i][j].Text, content.Size, font, e.Graphics);
                            Render.DrawString(g, Rectangle.FromLTRB(0, 0, content.Width, content.Height), text, rowColor, font, ContentAlignment.MiddleLeft);

                            // A row partly under the active horizontal bar is cut off at the bar's
                            // top, and the right side is cut at the row's right, so text never
                            // draws over either bar.
                            if (rowBottom > _hScrollAreaRec.Top - 1 && _hScrollEnabled)
                            {
                                content = Rectangle.FromLTRB(left + 2, rowRec.Top, right, _hScrollAreaRec.Top - 1);
                            }
                            if (rowRec.Right < right)
                                right = rowRec.Right;
                            // trim image to area
                            Rectangle trimmed = Rectangle.FromLTRB(content.Left, content.Top, right, content.Bottom);
                            e.Graphics.DrawImageUnscaledAndClipped(b, trimmed);
                                b.Dispose();
                                g.Dispose();
                        }
                        else if (_cols[j].Type == Column.ColumnType.CheckBox)
                        {
                            // The check box is a 12 px square, 2 px from the cell's left and
                            // centred vertically. Example: a 20 px row gives an offset of (20 −
                            // 12) / 2 = 4, so the box spans row top + 4 to top + 16.
                            Int32 checkboxsize = 12;
                            Int32 checkboxleft = (content.Height - checkboxsize) / 2;
                            Rectangle checkbox = Rectangle.FromLTRB(
                                content.Left + 2,                 rowRec.Top + checkboxleft, 
                                content.Left + 2 + checkboxsize,  rowRec.Top + checkboxleft + checkboxsize
                            ); 

                            // The cell text starts 2 px to the right of the box; if the column is
                            // too narrow to leave any width, no text is drawn.
                            Rectangle textContent = Rectangle.FromLTRB(
                                checkbox.Right + 2, rowRec.Top, 
                                content.Right, rowRec.Bottom
                            );
                            if (textContent.Width > 0)
                            {
                                String text = _rows[i][j].Text;
                                if (_cols.Count != 1)
                                    text = trimToFit(_rows[i][j].Text, textContent.Size, font, e.Graphics);

                                Bitmap tBmp = new Bitmap(textContent.Width, textContent.Height);
                                Graphics tGraph = Graphics.FromImage(tBmp);
                                Render.DrawString(tGraph, Rectangle.FromLTRB(0, 0, content.Width, content.Height), text, rowColor, font, ContentAlignment.MiddleLeft);
                                e.Graphics.DrawImageUnscaledAndClipped(tBmp, textContent);
                                    tBmp.Dispose();
                                    tGraph.Dispose();
                            }

                            // draw check button
                            if (_hoveredCell == _rows[i][j])
                            {
                                checkbox = Rectangle.FromLTRB(
                                    checkbox.Left, checkbox.Top,
                                    checkbox.Right+1, checkbox.Bottom+1
                                );
                                ButtonColors colors = null;
                                if (_hoveredCell != _mouseDownCell)
                                    colors = Tools.GenerateHighlightButtonColors(Tools.FromHex("#FFD646"));
                                else if (_hoveredCell == _mouseDownCell)
                                    colors = Tools.GenerateHighlightButtonColors(Tools.FromHex("#F88F2C"));

                                Bitmap bBmp = new Bitmap(checkbox.Width, checkbox.Height);
                                Graphics bGraph = Graphics.FromImage(bBmp);
                                Render.DrawButton(bGraph, Rectangle.FromLTRB(0, 0, checkbox.Width, checkbox.Height), colors, Corners.All, 1);
                                e.Graphics.DrawImageUnscaledAndClipped(bBmp, checkbox);
                                    bBmp.Dispose();
                                    bGraph.Dispose();
                            }
                            else
                            {
                                checkbox = Rectangle.FromLTRB(
                                    checkbox.Left, checkbox.Top,
                                    checkbox.Right + 1, checkbox.Bottom + 1
                                );

                                Bitmap nBmp = new Bitmap(checkbox.Width, checkbox.Height);
                                Graphics nGraph = Graphics.FromImage(nBmp);
                                Render.DrawPanel(nGraph, Rectangle.FromLTRB(0, 0, checkbox.Width - 1, checkbox.Height - 1), selectedBorderColor, false, 1);
                                e.Graphics.DrawImageUnscaledAndClipped(nBmp, Rectangle.FromLTRB(checkbox.Left, checkbox.Top, checkbox.Right, checkbox.Bottom));
                                    nBmp.Dispose();
                                    nGraph.Dispose();
                            }

                            // A checked box shows the mark twice: a translucent grey copy 1 px
                            // down and right as a shadow, then the darker mark on top. The paths
                            // and bitmaps are disposed right after use.
                            if (_rows[i][j].Checked)
                            {                              
                                Color checkColor1 = Color.FromArgb(200, Tools.FromHex("#000000"));
                                Color checkColor2 = Color.FromArgb(100, Tools.FromHex("#969696"));

                                Rectangle shadowContent = Rectangle.FromLTRB(checkbox.Left + 1, checkbox.Top + 1, checkbox.Right + 1, checkbox.Bottom + 1);
                                GraphicsPath gp = Tools.buildGradientCheck(Rectangle.FromLTRB(0, 0, shadowContent.Width, shadowContent.Height), checkboxsize);
                                    Bitmap bmp2 = new Bitmap(shadowContent.Width, shadowContent.Height);
                                    Graphics g2 = Graphics.FromImage(bmp2);
                                    Render.DrawCheck(g2, gp, checkColor2);
                                    e.Graphics.DrawImageUnscaledAndClipped(bmp2, shadowContent);
                                        bmp2.Dispose();
                                        g2.Dispose();
                                        gp.Dispose();

                                GraphicsPath gp2 = Tools.buildGradientCheck(Rectangle.FromLTRB(0, 0, checkbox.Width, checkbox.Height), checkboxsize);
                                    Bitmap bmp = new Bitmap(checkbox.Width, checkbox.Height);
                                    Graphics g = Graphics.FromImage(bmp);
                                    Render.DrawCheck(g, gp2, checkColor1);
                                    e.Graphics.DrawImageUnscaledAndClipped(bmp, checkbox);
                                        bmp.Dispose();
                                        g.Dispose();
                                        gp2.Dispose();
                            }
                        }

                        // Fonts created for this cell's style are disposed; the control Font is
                        // left alone.
                        if (font != Font)
                            font.Dispose();
                        left += colWidth;
                    }
                    }

                }

            // mod focus border
            if (focusedRowRec != DisplayRectangle)
            {
                using (Pen p = new Pen(Brushes.DarkGray))
                {
                    p.DashStyle = DashStyle.Dash;
                    e.Graphics.DrawRectangle(p, focusedRowRec);
                }
            }
            #endregion

            #region Main border
            // The bottom highlight is drawn before the borders; the outer border uses the derived
            // border color and the inner border a translucent base color, both with rounded
            // corners.
            Rectangle contentArea = Rectangle.FromLTRB(this.DisplayRectangle.Left, this.DisplayRectangle.Top,
                                                       this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 1);

            // draw bottom highlight inner border
            using (Pen highlight = new Pen(_baseColor))
                {
                    e.Graphics.DrawLine(highlight, new Point(contentArea.Left + 2, contentArea.Bottom), new Point(contentArea.Right - 2, contentArea.Bottom));
                }

            Rectangle borderRect = Rectangle.FromLTRB(this.DisplayRectangle.Left, this.DisplayRectangle.Top,
                                                        this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 1);
            Rectangle innerRect = Rectangle.FromLTRB(this.DisplayRectangle.Left + 1, this.DisplayRectangle.Top + 1,
                                                        this.DisplayRectangle.Right - 2, this.DisplayRectangle.Bottom - 2);

            Render.DrawPanel(e.Graphics, borderRect, _borderColor, false, 3);
            Render.DrawPanel(e.Graphics, innerRect, Color.FromArgb(70, _baseColor), false, 3);
            #endregion

            #region Headers
            // The header strip gets a white-to-transparent gradient, a line along its bottom, and
            // then one title per visible column, laid out with the same scroll offset and
            // skip/stop rules as the cells.
            if (_headersVisible)
            {
                Int32 headerLeft = this.DisplayRectangle.Left + 1 - _hScrollLeftPixel;
                Rectangle headerRec = Rectangle.FromLTRB(1, 1, this.DisplayRectangle.Right - 2, _headerHeight);

                Render.DrawLinearGradient(e.Graphics, headerRec,
                        new Point(headerRec.Left, headerRec.Top), new Point(headerRec.Left, headerRec.Bottom),
                        Color.FromArgb(100, Color.White), Color.Transparent);

                // header bottom highlight
                Render.DrawLine(e.Graphics, new PointF(this.DisplayRectangle.Left, _headerHeight + 1), new PointF(this.DisplayRectangle.Right - 2, _headerHeight + 1), _borderColor);

                for (Int32 i = 0; i < _cols.Count; i++)
                {
                    Int32 colWidth = getColumnWidth(i);
                    // With a single column the header width is taken from the control's Right
                    // property (its right edge in the parent's coordinates), so the title area
                    // reaches across the strip.
                    if (_cols.Count == 1)
                        colWidth = Right;
                    if (headerLeft + colWidth - 2 < headerRec.Left)
                    {
                        headerLeft += colWidth;
                        continue;
                    }

                    if (headerLeft + 2 >= _hScrollPageSize)
                        break;

                    Int32 headerRight = headerLeft + colWidth;

                    // The sorted column reserves 11 px on its right for a triangle. Its vertices
                    // are the point 4 px left of the column's right edge at mid header height, a
                    // point 8 px left of that, and a point 4 px left and 8 px up (descending) or
                    // down (ascending). Example: a 20 px header puts the mid line at y = 10 and
                    // the third vertex at y = 2 or 18.
                    if (_sortedByColumn == i)
                    {
                        headerRight -= 11;
                        //draw sort icon
                        GraphicsPath sortIcon = new GraphicsPath();
                        Point middle = new Point(headerLeft + colWidth - 4, _headerHeight / 2);
                        Point horizontalDist = new Point(middle.X - 8, middle.Y);
                        Point verticalDist;
                        if (_sortDescending)
                            verticalDist = new Point(middle.X - 4, middle.Y - 8);
                        else
                            verticalDist = new Point(middle.X - 4, middle.Y + 8);
                        sortIcon.AddLine(middle, horizontalDist);
                        sortIcon.AddLine(horizontalDist, verticalDist);
                        sortIcon.CloseAllFigures();
                        using (Pen penSortIcon = new Pen(_scrollColorBar2))
                        {
                            e.Graphics.FillPath(penSortIcon.Brush, sortIcon);
                            penSortIcon.Color = Color.FromArgb(10, Color.Black);
                            e.Graphics.DrawPath(penSortIcon, sortIcon);
                        }
                    }

                    Color headerColor = _borderColor;
                    
                    Rectangle content = Rectangle.FromLTRB(headerLeft,                     2, 
                                                           headerRight,  _headerHeight);
                    // Header titles are always trimmed to their cell, using the control font.
                    String text = trimToFit(_cols[i].Text, new Size(content.Width, content.Height), Font, e.Graphics);

                    Bitmap b = new Bitmap(content.Width, content.Height);
                    Graphics g = Graphics.FromImage(b);
                    Render.DrawString(g, Rectangle.FromLTRB(0, 0, content.Width, content.Height), text, Color.Black, Font, ContentAlignment.MiddleLeft);
                    Int32 right = content.Right;
                    // Titles are clipped at 3 px inside the right border so they do not draw over
                    // it.
                    if (this.DisplayRectangle.Right - 2 < right)
                        right = this.DisplayRectangle.Right - 3;
                    Rectangle trimmed = Rectangle.FromLTRB(content.Left, content.Top, right, content.Bottom);
                    e.Graphics.DrawImageUnscaledAndClipped(b, trimmed);
                        b.Dispose();
                        g.Dispose();

                    // draw cell right border
                    headerLeft += colWidth;
                    // Column dividers run from the header to the control bottom, except where a
                    // divider falls at or right of the vertical bar's zone, where it stops at the
                    // header's height.
                    if(headerLeft - 2 >= this.DisplayRectangle.Right - _scrollBarWidth - 3)
                        Render.DrawLine(e.Graphics, new PointF(headerLeft - 2, this.DisplayRectangle.Top + 1), 
                                                    new PointF(headerLeft - 2, this.DisplayRectangle.Top + 1 + _headerHeight), headerColor);
                    else
                        Render.DrawLine(e.Graphics, new PointF(headerLeft - 2, this.DisplayRectangle.Top + 1), 
                                                    new PointF(headerLeft - 2, this.DisplayRectangle.Bottom), headerColor);
                }


            }
            #endregion

            #region Scroll bars
            // Derived from the base color on every paint; it fills arrow triangles that are
            // neither hovered nor pressed.
            Color scrollDisabledFillColor = HSLColor.ColorFromHSLModification(_baseColor, 0, -30, -100);
            // A bar is painted when it can scroll or is forced visible. The enabled palette is
            // used only when it can scroll and the control is enabled; otherwise the fixed
            // disabled palette is used.
            if (_vScrollEnabled || _alwaysShowVerticalScrollBar)
            {
                if (_vScrollEnabled && Enabled)
                {
                    // Vertical bar gradients run left to right across the bar's width; the
                    // horizontal bar further down uses top-to-bottom gradients.
                    Render.DrawLinearGradient(e.Graphics, _vScrollAreaWButtonsRec,
                        _vScrollAreaWButtonsRec.Location, new Point(_vScrollAreaWButtonsRec.Right, _vScrollAreaWButtonsRec.Top),
                        _scrollColorButtons1, _baseColor);

                    Render.DrawLinearGradient(e.Graphics, _vScrollAreaRec,
                        _vScrollAreaRec.Location, new Point(_vScrollAreaRec.Right, _vScrollAreaRec.Top),
                        _scrollColorArea1, _scrollColorArea2, _scrollBarCornerRadius);

                    Render.DrawLinearGradient(e.Graphics, _vScrollbar,
                        _vScrollBarRec.Location, new Point(_vScrollBarRec.Right, _vScrollBarRec.Top), _scrollColorBar1, _scrollColorBar2);

                    using (Pen penScrollBorderVert = new Pen(Color.FromArgb(50, _borderColor)))
                    {
                        e.Graphics.DrawPath(penScrollBorderVert, _vScrollbar);
                    }

                    Render.DrawPanel(e.Graphics, _vScrollAreaWButtonsRec, _borderColor, false, 0);
                    Render.DrawPanel(e.Graphics, _vScrollAreaRec, _borderColor, false, _scrollBarCornerRadius);
                    Render.DrawPanel(e.Graphics, _vScrollbar, _borderColor, false);
                }
                else
                {
                    Render.DrawLinearGradient(e.Graphics, _vScrollAreaWButtonsRec,
                        _vScrollAreaWButtonsRec.Location, new Point(_vScrollAreaWButtonsRec.Right, _vScrollAreaWButtonsRec.Top),
                        _scrollColorButtons1Disabled, _scrollColorButtons2Disabled);

                    Render.DrawLinearGradient(e.Graphics, _vScrollAreaRec,
                        _vScrollAreaRec.Location, new Point(_vScrollAreaRec.Right, _vScrollAreaRec.Top),
                        _scrollColorArea1Disabled, _scrollColorArea2Disabled, _scrollBarCornerRadius);

                    Render.DrawLinearGradient(e.Graphics, _vScrollbar,
                        _vScrollBarRec.Location, new Point(_vScrollBarRec.Right, _vScrollBarRec.Top), _scrollColorBar1Disabled, _scrollColorBar2Disabled);

                    using (Pen penScrollBorderVert = new Pen(Color.FromArgb(50, _scrollColorBarBorderDisabled)))
                    {
                        e.Graphics.DrawPath(penScrollBorderVert, _vScrollbar);
                    }

                    Render.DrawPanel(e.Graphics, _vScrollAreaWButtonsRec, _scrollColorBarBorderDisabled, false, 0);
                    Render.DrawPanel(e.Graphics, _vScrollAreaRec, _scrollColorBarBorderDisabled, false, _scrollBarCornerRadius);
                    Render.DrawPanel(e.Graphics, _vScrollbar, _scrollColorBarBorderDisabled, false);
                }

                if (_vScrollEnabled && Enabled)
                {
                    // Up arrow state: the hover color when nothing is pressed and the pointer is
                    // over it, the pressed color while pressed and still hovered, otherwise the
                    // idle color. The down arrow follows the same rules.
                    if (_mouseDownOver == Piece.None && _hoveringOver == Piece.ScrollButtonUp)
                    {
                        using (Pen penScrollButton = new Pen(_buttonMouseOver))
                        {
                            e.Graphics.FillPath(penScrollButton.Brush, _scrollUpButton);
                            penScrollButton.Color = Color.FromArgb(10, Color.Black);
                            e.Graphics.DrawPath(penScrollButton, _scrollUpButton);
                        }
                    }
                    else if (_mouseDownOver == Piece.ScrollButtonUp && _hoveringOver == Piece.ScrollButtonUp)
                    {
                        using (Pen penScrollButton = new Pen(_buttonMouseDown))
                        {
                            e.Graphics.FillPath(penScrollButton.Brush, _scrollUpButton);
                            penScrollButton.Color = Color.FromArgb(10, Color.Black);
                            e.Graphics.DrawPath(penScrollButton, _scrollUpButton);
                        }
                    }
                    else
                    {
                        using (Pen penScrollButton = new Pen(scrollDisabledFillColor))
                        {
                            e.Graphics.FillPath(penScrollButton.Brush, _scrollUpButton);
                            penScrollButton.Color = Color.FromArgb(50, Color.White);
                            e.Graphics.DrawPath(penScrollButton, _scrollUpButton);
                        }
                    }

                    if (_mouseDownOver == Piece.None && _hoveringOver == Piece.ScrollButtonDown)
                    {
                        using (Pen penScrollButton = new Pen(_buttonMouseOver))
                        {
                            e.Graphics.FillPath(penScrollButton.Brush, _scrollDownButton);
                            penScrollButton.Color = Color.FromArgb(10, Color.Black);
                            e.Graphics.DrawPath(penScrollButton, _scrollDownButton);
                        }
                    }
                    else if (_mouseDownOver == Piece.ScrollButtonDown && _hoveringOver == Piece.ScrollButtonDown)
                    {
                        using (Pen penScrollButton = new Pen(_buttonMouseDown))
                        {
                            e.Graphics.FillPath(penScrollButton.Brush, _scrollDownButton);
                            penScrollButton.Color = Color.FromArgb(10, Color.Black);
                            e.Graphics.DrawPath(penScrollButton, _scrollDownButton);
                        }
                    }
                    else
                    {
                        using (Pen penScrollButton = new Pen(scrollDisabledFillColor))
                        {
                            e.Graphics.FillPath(penScrollButton.Brush, _scrollDownButton);
                            penScrollButton.Color = Color.FromArgb(50, Color.White);
                            e.Graphics.DrawPath(penScrollButton, _scrollDownButton);
                        }
                    }
                }
                else
                {
                    // For an inactive bar both arrows are filled with the disabled border color
                    // and outlined in translucent white.
                    using (Pen penScrollBorderVert = new Pen(_scrollColorButtonsBorderDisabled))
                    {
                        e.Graphics.FillPath(penScrollBorderVert.Brush, _scrollDownButton);
                        e.Graphics.FillPath(penScrollBorderVert.Brush, _scrollUpButton);
                        penScrollBorderVert.Color = Color.FromArgb(50, Color.White);
                        e.Graphics.DrawPath(penScrollBorderVert, _scrollDownButton);
                        e.Graphics.DrawPath(penScrollBorderVert, _scrollUpButton);
                    }
                }
            }

            if (_hScrollEnabled || _alwaysShowHorizontalScrollBar)
            {
                if (_hScrollEnabled && Enabled)
                {
                    Render.DrawLinearGradient(e.Graphics, _hScrollAreaWButtonsRec,
                        _hScrollAreaWButtonsRec.Location, new Point(_hScrollAreaWButtonsRec.Left, _hScrollAreaWButtonsRec.Bottom),
                        _scrollColorButtons1, _baseColor);

                    Render.DrawLinearGradient(e.Graphics, _hScrollAreaRec,
                        _hScrollAreaRec.Location, new Point(_hScrollAreaRec.Left, _hScrollAreaRec.Bottom),
                        _scrollColorArea1, _scrollColorArea2, _scrollBarCornerRadius);

                    Render.DrawLinearGradient(e.Graphics, _hScrollbar,
                        _hScrollBarRec.Location, new Point(_hScrollBarRec.Left, _hScrollBarRec.Bottom), _scrollColorBar1, _scrollColorBar2);

                    using (Pen penScrollBorderVert = new Pen(Color.FromArgb(50, _borderColor)))
                    {
                        e.Graphics.DrawPath(penScrollBorderVert, _hScrollbar);
                    }

                    Render.DrawPanel(e.Graphics, _hScrollAreaWButtonsRec, _borderColor, false, 0);
                    Render.DrawPanel(e.Graphics, _hScrollAreaRec, _borderColor, false, _scrollBarCornerRadius);
                    Render.DrawPanel(e.Graphics, _hScrollbar, _borderColor, false);
                }
                else
                {
                    Render.DrawLinearGradient(e.Graphics, _hScrollAreaWButtonsRec,
                        _hScrollAreaWButtonsRec.Location, new Point(_hScrollAreaWButtonsRec.Left, _hScrollAreaWButtonsRec.Bottom),
                        _scrollColorButtons1Disabled, _scrollColorButtons2Disabled);

                    Render.DrawLinearGradient(e.Graphics, _hScrollAreaRec,
                        _hScrollAreaRec.Location, new Point(_hScrollAreaRec.Left, _hScrollAreaRec.Bottom),
                        _scrollColorArea1Disabled, _scrollColorArea2Disabled, _scrollBarCornerRadius);

                    Render.DrawLinearGradient(e.Graphics, _hScrollbar,
                        _hScrollBarRec.Location, new Point(_hScrollBarRec.Left, _hScrollBarRec.Bottom), _scrollColorBar1Disabled, _scrollColorBar2Disabled);

                    using (Pen penScrollBorderVert = new Pen(Color.FromArgb(50, _scrollColorBarBorderDisabled)))
                    {
                        e.Graphics.DrawPath(penScrollBorderVert, _hScrollbar);
                    }

                    Render.DrawPanel(e.Graphics, _hScrollAreaWButtonsRec, _scrollColorBarBorderDisabled, false, 0);
                    Render.DrawPanel(e.Graphics, _hScrollAreaRec, _scrollColorBarBorderDisabled, false, _scrollBarCornerRadius);
                    Render.DrawPanel(e.Graphics, _hScrollbar, _scrollColorBarBorderDisabled, false);
                }

                if (_hScrollEnabled && Enabled)
                {
                    // Left and right arrows use the same three-state rule as the vertical arrows.
                    if (_mouseDownOver == Piece.None && _hoveringOver == Piece.ScrollButtonLeft)
                    {
                        using (Pen penScrollButton = new Pen(_buttonMouseOver))
                        {
                            e.Graphics.FillPath(penScrollButton.Brush, _scrollLeftButton);
                            penScrollButton.Color = Color.FromArgb(10, Color.Black);
                            e.Graphics.DrawPath(penScrollButton, _scrollLeftButton);
                        }
                    }
                    else if (_mouseDownOver == Piece.ScrollButtonLeft && _hoveringOver == Piece.ScrollButtonLeft)
                    {
                        using (Pen penScrollButton = new Pen(_buttonMouseDown))
                        {
                            e.Graphics.FillPath(penScrollButton.Brush, _scrollLeftButton);
                            penScrollButton.Color = Color.FromArgb(10, Color.Black);
                            e.Graphics.DrawPath(penScrollButton, _scrollLeftButton);
                        }
                    }
                    else
                    {
                        using (Pen penScrollButton = new Pen(scrollDisabledFillColor))
                        {
                            e.Graphics.FillPath(penScrollButton.Brush, _scrollLeftButton);
                            penScrollButton.Color = Color.FromArgb(50, Color.White);
                            e.Graphics.DrawPath(penScrollButton, _scrollLeftButton);
                        }
                    }

                    if (_mouseDownOver == Piece.None && _hoveringOver == Piece.ScrollButtonRight)
                    {
                        using (Pen penScrollButton = new Pen(_buttonMouseOver))
                        {
                            e.Graphics.FillPath(penScrollButton.Brush, _scrollRightButton);
                            penScrollButton.Color = Color.FromArgb(10, Color.Black);
                            e.Graphics.DrawPath(penScrollButton, _scrollRightButton);
                        }
                    }
                    else if (_mouseDownOver == Piece.ScrollButtonRight && _hoveringOver == Piece.ScrollButtonRight)
                    {
                        using (Pen penScrollButton = new Pen(_buttonMouseDown))
                        {
                            e.Graphics.FillPath(penScrollButton.Brush, _scrollRightButton);
                            penScrollButton.Color = Color.FromArgb(10, Color.Black);
                            e.Graphics.DrawPath(penScrollButton, _scrollRightButton);
                        }
                    }
                    else
                    {
                        using (Pen penScrollButton = new Pen(scrollDisabledFillColor))
                        {
                            e.Graphics.FillPath(penScrollButton.Brush, _scrollRightButton);
                            penScrollButton.Color = Color.FromArgb(50, Color.White);
                            e.Graphics.DrawPath(penScrollButton, _scrollRightButton);
                        }
                    }
                }
                else
                {
                    using (Pen penScrollBorderVert = new Pen(_scrollColorButtonsBorderDisabled))
                    {
                        e.Graphics.FillPath(penScrollBorderVert.Brush, _scrollRightButton);
                        e.Graphics.FillPath(penScrollBorderVert.Brush, _scrollLeftButton);
                        penScrollBorderVert.Color = Color.FromArgb(50, Color.White);
                        e.Graphics.DrawPath(penScrollBorderVert, _scrollRightButton);
                        e.Graphics.DrawPath(penScrollBorderVert, _scrollLeftButton);
                    }
                }
            }
            #endregion

            // The square where both bars meet is filled only when both are shown: with the
            // disabled button color when either bar can scroll, and with the enabled button color
            // when both are shown only by the always-show flags.
            if (_hScrollEnabled || _alwaysShowHorizontalScrollBar)
            {
                if (_vScrollEnabled || _alwaysShowVerticalScrollBar)
                {
                    if (_vScrollEnabled || _hScrollEnabled)
                    {
                        using (Pen penScrollBorderVert = new Pen(_scrollColorButtons1Disabled))
                        {
                            e.Graphics.FillRectangle(penScrollBorderVert.Brush,
                                                  Rectangle.FromLTRB(this.DisplayRectangle.Right - 2 - _scrollBarWidth,
                                                                     this.DisplayRectangle.Bottom - 2 - _scrollBarWidth,
                                                                     this.DisplayRectangle.Right - 2, this.DisplayRectangle.Bottom - 2));
                        }
                    }
                    else
                        using (Pen penScrollBorderVert = new Pen(_scrollColorButtons1))
                        {
                            e.Graphics.FillRectangle(penScrollBorderVert.Brush,
                                                  Rectangle.FromLTRB(this.DisplayRectangle.Right - 2 - _scrollBarWidth,
                                                                     this.DisplayRectangle.Bottom - 2 - _scrollBarWidth,
                                                                     this.DisplayRectangle.Right - 2, this.DisplayRectangle.Bottom - 2));
                        }
                }
            }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The live collections; adding, removing, clearing or sorting through them raises events
        /// that make the control re-measure, re-layout and repaint.
        /// </summary>
        public RowCollection Rows { get { return _rows; } }
        public ColumnCollection Columns { get { return _cols; } }

        /// <summary>
        /// Showing or hiding headers moves the content top by the header height, so page size, both
        /// tracks and both thumbs are recomputed.
        /// </summary>
        public Boolean HeadersVisible
        {
            get
            {
                return _headersVisible;
            }
            set
            {
                _headersVisible = value;
                calculateAllRegions();
                calculateVScrollBarRegion();
                calculateHScrollBarRegion();
                Invalidate();
            }
        }

        /// <summary>
        /// Forcing the vertical bar changes the available content width, so the full layout and the
        /// vertical thumb are recomputed.
        /// </summary>
        public Boolean AlwaysShowVerticalScrolLBar
        {
            get
            {
                return _alwaysShowVerticalScrollBar;
            }
            set
            {
                _alwaysShowVerticalScrollBar = value;
                calculateAllRegions();
                calculateVScrollBarRegion();
                Invalidate();
            }
        }

        /// <summary>
        /// Forcing the horizontal bar changes the vertical page size, so the full layout and the
        /// horizontal thumb are recomputed.
        /// </summary>
        public Boolean AlwaysShowHorizontalScrolLBar
        {
            get
            {
                return _alwaysShowHorizontalScrollBar;
            }
            set
            {
                _alwaysShowHorizontalScrollBar = value;
                calculateAllRegions();
                calculateHScrollBarRegion();
                Invalidate();
            }
        }

        /// <summary>
        /// Switching modes clears any existing selection and raises the selection-changed event, so
        /// no multi-row selection survives a switch to single mode.
        /// </summary>
        public Boolean MultiSelect
        {
            get
            {
                return _multiSelect;
            }
            set
            {
                _multiSelect = value;
                if (_rows.SelectedIndexes.Length > 0)
                {
                    _rows.SelectionClear(false);
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Negative values are ignored. The setter only repaints; the tracks, arrows and page sizes
        /// that depend on the width are rebuilt the next time calculateAllRegions runs, for example
        /// on resize, mouse up or a row change.
        /// </summary>
        public Int32 ScrollBarWidth
        {
            get
            {
                return _scrollBarWidth;
            }

            set
            {
                if (value >= 0)
                {
                    _scrollBarWidth = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Negative values are ignored; the new radius is used the next time a thumb path is
        /// rebuilt.
        /// </summary>
        public Int32 ScrollBarCornerRadius
        {
            get
            {
                return _scrollBarCornerRadius;
            }

            set
            {
                if (value >= 0)
                {
                    _scrollBarCornerRadius = value;
                    Invalidate();
                }
            }
        }
        #endregion

        #region Events

        public event RowSelectionChangedEventHandler RowSelectionChanged;
        /// <summary>
        /// Raised through rows_RowSelectionChanged whenever the row collection reports a selection
        /// change.
        /// </summary>
        protected void OnRowSelectionChanged()
        {
            if (RowSelectionChanged != null)
                RowSelectionChanged(this);
        }
        public event RowCountChangedEventHandler RowCountChanged;
        /// <summary>
        /// Raised with the new row count after rows are added, removed or cleared; a batch add
        /// reports once.
        /// </summary>
        protected void OnRowCountChanged(Int32 count)
        {
            if (RowCountChanged != null)
                RowCountChanged(this, count);
        }
        public event ColumnCountChangedEventHandler ColumnCountChanged;
        /// <summary>
        /// Raised with the new column count after a column is added or removed or the columns are
        /// cleared.
        /// </summary>
        protected void OnColumnCountChanged(Int32 count)
        {
            if (ColumnCountChanged != null)
                ColumnCountChanged(this, count);
        }
        public event RowsSortedEventHandler RowsSorted;
        protected void OnRowsSorted(Int32 primaryColumnIndex, Boolean primaryDescending, Int32 secondaryColumnIndex, Boolean secondaryDescending)
        {
            if (RowsSorted != null)
                RowsSorted(this, primaryColumnIndex, primaryDescending, secondaryColumnIndex, secondaryDescending);
        }

        #endregion

        #region Control event overrides

        /// <summary>
        /// Repaints so the disabled text color and scroll-bar palette take effect at once.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            Invalidate();
            base.OnEnabledChanged(e);
        }
        /// <summary>
        /// Forwards a double click only when it lands in the row area: not in the header band (y
        /// &lt; 23), not on a shown scroll bar, and not within 2 px of the border. The event
        /// carries no location, so the pointer is read from Cursor.Position.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            if(Enabled)
            {
                Point mousePos = PointToClient(Cursor.Position);

                if (mousePos.Y < 23 && _headersVisible)
                    return;
                    
                 if (_vScrollEnabled || _alwaysShowVerticalScrollBar)
                    if (mousePos.X > _vScrollAreaRec.Left)
                        return;

                if (_hScrollEnabled || _alwaysShowHorizontalScrollBar)
                    if (mousePos.Y > _hScrollAreaRec.Top)
                        return;
                if (mousePos.X < 2 || mousePos.X > ClientRectangle.Right - 2 || mousePos.Y < 2 || mousePos.Y > ClientRectangle.Bottom - 2)
                    return;

                base.OnDoubleClick(e);
            }
        }
        /// <summary>
        /// Every size change redoes the full layout and both thumbs before subscribers to
        /// SizeChanged run.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            calculateAllRegions();
            calculateVScrollBarRegion();
            calculateHScrollBarRegion();
            base.OnSizeChanged(e);
        }
        /// <summary>
        /// The wheel scrolls vertically when possible, otherwise horizontally. Vertically it moves
        /// up to 3 rows but never past the last full page. Example: 100 rows, 4 per page (last
        /// start 96), start 94: +3 and +2 would pass 96, so it moves 1. Horizontally it moves 20 px
        /// per notch while the thumb is not at that end. A negative delta scrolls down or right.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if(Enabled)
            {
            if (_vScrollEnabled)
            {
                if (e.Delta < 0)
                {
                    if (_startRow < _rows.Count - _vScrollPageSize)
                    {
                        if (_startRow + 3 < _rows.Count - _vScrollPageSize)
                            _startRow += 3;
                        else if (_startRow + 2 < _rows.Count - _vScrollPageSize)
                            _startRow += 2;
                        else
                            _startRow++;

                        calculateVScrollBarRegion();
                        Invalidate();
                    }
                }
                else if (e.Delta > 0 && _startRow > 0)
                {
                    if (_startRow > 2)
                        _startRow -= 3;
                    else if (_startRow > 1)
                        _startRow -= 2;
                    else
                        _startRow--;

                    calculateVScrollBarRegion();
                    Invalidate();
                }
            }
            else if (_hScrollEnabled)
            {
                if (e.Delta < 0)
                {
                    if (_scrollBarBottomPosition.X < _scrollBarBottomMax.X)
                    {
                        _hScrollLeftPixel += 20;
                        calculateHScrollBarRegion();
                    }
                    Invalidate();
                }
                else if (e.Delta > 0)
                {
                    if (_scrollBarBottomPosition.X > _scrollBarBottomMin.X)
                    {
                        _hScrollLeftPixel -= 20;
                        calculateHScrollBarRegion();
                    }
                    Invalidate();
                }
            }
                base.OnMouseWheel(e);
            }
        }
        /// <summary>
        /// Takes focus first so keys reach OnKeyDown, then tests in order: header (divider resize,
        /// else sort), vertical thumb, vertical strip, horizontal thumb, horizontal strip, the
        /// corner square, and finally the rows. Each matched area returns, so only one action
        /// happens per press.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if(Enabled)
            {
            Boolean nonSelection = true;

            this.Focus();

            if (e.Button == MouseButtons.Left)
            {
                Point mousePos = e.Location;

                // check if mouse down on column sort titles
                if (mousePos.Y < 23 && _headersVisible)
                {
                    #region test header for resize
                    // Divider hits win over sorting, so a press within 3 px of a divider starts a
                    // resize.
                    Int32 resizeColumn = translateXtoColumnBar(e.Location.X);
                    if (resizeColumn > -1)
                    {
                        _mouseDownOver = Piece.Other;
                        _resizing = true;
                        _colBeingResized = resizeColumn;
                        base.OnMouseDown(e);
                        return;
                    }
                    #endregion

                    _mouseDownOver = Piece.Other;

                    Int32 column = translateXtoColumn(e.Location.X);
                    if (column > -1)
                    {
                        // Clicking the sorted column flips its direction; another column starts
                        // ascending. _sortedByColumn itself is updated by rows_RowsSorted when the
                        // sort raises its event.
                        if (_sortedByColumn == column)
                            _sortDescending = !_sortDescending;
                        else
                            _sortDescending = false;

                        _rows.Sort(column, _sortDescending);
                        Invalidate();
                    }
                    base.OnMouseDown(e);
                    return;
                }
            }

            #region Scroll Bars and Buttons
            #region vertical
            // Starts a thumb drag: the press point and current bottom edge are stored, and
            // OnMouseMove moves the edge by the pointer's distance from this point.
            if (_vScrollEnabled && e.Button == MouseButtons.Left && _vScrollbar.IsVisible(e.Location))
            {
                _mouseDownOver = Piece.ScrollBarVertical;
                _vScrolling = true;
                _scrollingMouseDown = e.Location;
                this._scrollBarBottomPositionLast.Y = _scrollBarBottomPosition.Y;
                Invalidate();
                base.OnMouseDown(e);
                return;
            }
            else if (_vScrollEnabled && e.Location.X > _vScrollBarRec.Left && e.Location.Y < _vScrollAreaWButtonsRec.Bottom)
            {
                // Button Up
                if (e.Location.X > _vScrollBarRec.Left && e.Location.Y < _vScrollAreaWButtonsRec.Bottom && e.Location.Y > _vScrollAreaWButtonsRec.Top && e.Location.Y < _vScrollAreaRec.Top)
                {
                    // The strip is split by y: between strip top and track top is the up button,
                    // below the track bottom is the down button, and above or below the thumb
                    // within the track are the page regions.
                    _mouseDownOver = Piece.ScrollButtonUp;

                    if (_startRow != 0)
                    {
                        _startRow--;
                        calculateVScrollBarRegion();
                    }
                    Invalidate();
                }
                // Button Down
                else if (e.Location.X > _vScrollBarRec.Left && e.Location.Y < _vScrollAreaWButtonsRec.Bottom && e.Location.Y > _vScrollAreaRec.Bottom)
                {
                    _mouseDownOver = Piece.ScrollButtonDown;

                    // The down button stops once the last page is in view.
                    if (_startRow + _vScrollPageSize != _rows.Count)
                    {
                        _startRow++;
                        calculateVScrollBarRegion();
                    }
                    Invalidate();
                }
                // Page up
                else if (e.Location.X > _vScrollBarRec.Left && e.Location.Y < _vScrollBarRec.Top)
                {
                    _mouseDownOver = Piece.ScrollPageUp;

                    // Page up moves back by a page, floored at row 0.
                    if (_startRow - _vScrollPageSize >= 0)
                        _startRow -= _vScrollPageSize;
                    else
                        _startRow = 0;

                    calculateVScrollBarRegion();
                    Invalidate(false);
                }
                // Page down
                else if (e.Location.X > _vScrollBarRec.Left && e.Location.Y > _vScrollBarRec.Bottom)
                {
                    _mouseDownOver = Piece.ScrollPageDown;
                    // Page down moves forward by a page unless that would pass the last full page,
                    // in which case it goes to the last page (or row 0 when fewer rows than a page
                    // exist). Example: 100 rows, 4 per page: start 90 goes to 94, start 93 goes to
                    // 96.
                    if (_startRow + _vScrollPageSize < _rows.Count - _vScrollPageSize)
                        _startRow += _vScrollPageSize;
                    else if (_rows.Count - _vScrollPageSize < 0)
                        _startRow = 0;
                    else
                        _startRow = _rows.Count - _vScrollPageSize;

                    calculateVScrollBarRegion();
                    Invalidate(false);
                }
                base.OnMouseDown(e);
                return;
            }
            #endregion

            #region horizontal
            if (_hScrollEnabled && e.Button == MouseButtons.Left && _hScrollbar.IsVisible(e.Location))
            {
                // Horizontal thumb drag start, the same way as the vertical one but on the right
                // edge.
                _mouseDownOver = Piece.ScrollBarHorizontal;
                _hScrolling = true;
                _scrollingMouseDown = e.Location;
                _scrollBarBottomPositionLast.X = _scrollBarBottomPosition.X;
                Invalidate();
                base.OnMouseDown(e);
                return;
            }
            else if (_hScrollEnabled && e.Location.Y > _hScrollAreaRec.Top && e.Location.X < _hScrollAreaWButtonsRec.Right)
            {
                // Button left
                if (e.Location.Y > _hScrollAreaRec.Top && e.Location.X < _hScrollAreaWButtonsRec.Right && e.Location.X > _hScrollAreaWButtonsRec.Left && e.Location.X < _hScrollAreaRec.Left)
                {
                    _mouseDownOver = Piece.ScrollButtonLeft;

                    // The arrow buttons move 20 px at a time, guarded by the thumb position;
                    // calculateHScrollBarRegion then clamps the thumb back into its track.
                    if (_scrollBarBottomPosition.X > _scrollBarBottomMin.X)
                    {
                        _hScrollLeftPixel -= 20;
                        calculateHScrollBarRegion();
                    }
                    Invalidate();
                }
                // Button right
                else if (e.Location.Y > _hScrollAreaRec.Top && e.Location.X < _hScrollAreaWButtonsRec.Right && e.Location.X > _hScrollAreaRec.Right)
                {
                    _mouseDownOver = Piece.ScrollButtonRight;

                    if (_scrollBarBottomPosition.X < _scrollBarBottomMax.X)
                    {
                        _hScrollLeftPixel += 20;
                        calculateHScrollBarRegion();
                    }
                    Invalidate();
                }
                // Page left
                else if (e.Location.Y > _hScrollAreaRec.Top && e.Location.X < _hScrollBarRec.Left)
                {
                    _mouseDownOver = Piece.ScrollPageLeft;

                    if (_scrollBarBottomPosition.X > _scrollBarBottomMin.X)
                    {
                        // Page left moves back by the visible width, floored at 0.
                        if (_hScrollLeftPixel - _hScrollPageSize < 0)
                            _hScrollLeftPixel = 0;
                        else
                            _hScrollLeftPixel -= _hScrollPageSize;

                        calculateHScrollBarRegion();
                    }
                    Invalidate(false);
                }
                // Page right
                else if (e.Location.Y > _hScrollAreaRec.Top && e.Location.X > _hScrollBarRec.Right)
                {
                    _mouseDownOver = Piece.ScrollPageRight;

                    if (_scrollBarBottomPosition.X < _scrollBarBottomMax.X)
                    {
                        Int32 totalRight = 0;
                        for (Int32 i = 0; i < _cols.Count; i++)
                        {
                            totalRight += getColumnWidth(i);
                        }

                        // Page right moves forward by the visible width, capped at total width −
                        // page. Example: columns totalling 600 px and a 162 px page cap the offset
                        // at 438, so 300 moves to 438 instead of 462.
                        if (_hScrollLeftPixel + _hScrollPageSize > totalRight - _hScrollPageSize)
                            _hScrollLeftPixel = totalRight - _hScrollPageSize;
                        else
                            _hScrollLeftPixel += _hScrollPageSize;

                        calculateHScrollBarRegion();

                    }
                    Invalidate(false);
                }
                base.OnMouseDown(e);
                return;
            }
            #endregion
            #endregion

            #region Selections
            // A press in the corner square between both bars does nothing.
            if (_hScrollEnabled && e.Location.Y > _hScrollAreaRec.Top-1 && _vScrollEnabled && e.Location.X > _vScrollBarRec.Left-1)
            {
                base.OnMouseDown(e);
                return;
            }
            _mouseDownOver = Piece.Other;

            Int32 rowTop = 2;
            if (HeadersVisible)
                rowTop += _headerHeight;

            // Hit testing steps through fixed _rowHeight slots below the header. The slot number
            // plus _startRow is the row index. A click below the last row selects nothing, and the
            // selection is cleared.
            for (Int32 i = 0; i < _rows.Count; i++)
            {
                if (e.Location.Y > rowTop && e.Location.Y <= rowTop + _rowHeight)
                {
                    nonSelection = false;
                    i = i+_startRow;
                    if (i >= _rows.Count)
                        break;
                    // Selection changes before FocusedRow moves, because shift ranges run from the
                    // previous focused row to the clicked row.
                    modifySelection(i);
                    _rows.FocusedRow = i;
                    // The cell that OnMouseMove marked as hovered becomes the pressed cell, whose
                    // Checked flag OnMouseUp flips if the pointer is still over it.
                    _mouseDownCell = _hoveredCell;
                    Invalidate(false);
                }

                rowTop += _rowHeight;
            }

            // A press below the last row clears the selection and raises the selection event.
            if (nonSelection)
                _rows.SelectionClear();
            #endregion

            base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// Ends any press: flips the pressed cell's check flag when released over the same cell,
        /// clears the resize, drag and pressed-piece state, then redoes the full layout so width
        /// changes from a header drag reach the page size and tracks.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if(Enabled)
            {
                if (_hoveredCell == _mouseDownCell && _hoveredCell != null)
                {
                    _mouseDownCell.Checked = !_mouseDownCell.Checked;
                }
                _mouseDownOver = Piece.None;
                _resizing = false;
                _colBeingResized = -1;
                _vScrolling = false;
                _hScrolling = false;
                _mouseDownCell = null;
                calculateAllRegions();
                Invalidate();

                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// Runs in three stages: classify the hovered scroll part (repainting only on change),
        /// apply an active column resize or thumb drag, then track which cell is under the pointer.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if(Enabled)
            {
                // The entire following block is just to reflect hovering effects on scoll buttons and bars
                #region hoveringOver
                Piece oldHover = _hoveringOver;
                // The thumb tests come before the page-region tests, because the thumb sits inside
                // the track and would otherwise be reported as a page region.
                if (e.Button == MouseButtons.Left && e.Location.Y < 23 && _headersVisible)
                    _hoveringOver = Piece.Other;

                else if (_vScrollEnabled && _vScrollbar.IsVisible(e.Location))
                    _hoveringOver = Piece.ScrollBarVertical;

                // Button up
                else if (_vScrollEnabled && e.Location.X > _vScrollBarRec.Left && e.Location.Y < _vScrollAreaWButtonsRec.Bottom && e.Location.Y > _vScrollAreaWButtonsRec.Top && e.Location.Y < _vScrollAreaRec.Top)
                    _hoveringOver = Piece.ScrollButtonUp;

                // Button down
                else if (_vScrollEnabled && e.Location.X > _vScrollBarRec.Left && e.Location.Y < _vScrollAreaWButtonsRec.Bottom && e.Location.Y > _vScrollAreaRec.Bottom)
                    _hoveringOver = Piece.ScrollButtonDown;

                // Page up
                else if (_vScrollEnabled && e.Location.X > _vScrollBarRec.Left && e.Location.Y < _vScrollAreaWButtonsRec.Bottom && e.Location.Y < _vScrollBarRec.Top)
                    _hoveringOver = Piece.ScrollPageUp;

                // Page down
                else if (_vScrollEnabled && e.Location.X > _vScrollBarRec.Left && e.Location.Y < _vScrollAreaWButtonsRec.Bottom && e.Location.Y > _vScrollBarRec.Bottom)
                    _hoveringOver = Piece.ScrollPageDown;

                else if (_hScrollEnabled && _hScrollbar.IsVisible(e.Location))
                    _hoveringOver = Piece.ScrollBarHorizontal;

                // Button left
                else if (_hScrollEnabled && e.Location.Y > _hScrollAreaRec.Top && e.Location.X < _hScrollAreaWButtonsRec.Right && e.Location.X > _hScrollAreaWButtonsRec.Left && e.Location.X < _hScrollAreaRec.Left)
                    _hoveringOver = Piece.ScrollButtonLeft;

                // Button right
                else if (_hScrollEnabled && e.Location.Y > _hScrollAreaRec.Top && e.Location.X < _hScrollAreaWButtonsRec.Right && e.Location.X > _hScrollAreaRec.Right)
                    _hoveringOver = Piece.ScrollButtonRight;

                // Page left
                else if (_hScrollEnabled && e.Location.Y > _hScrollAreaRec.Top && e.Location.X < _hScrollAreaWButtonsRec.Right && e.Location.X < _hScrollBarRec.Left)
                    _hoveringOver = Piece.ScrollPageLeft;

                // Page right
                else if (_hScrollEnabled && e.Location.Y > _hScrollAreaRec.Top && e.Location.X < _hScrollAreaWButtonsRec.Right && e.Location.X > _hScrollBarRec.Right)
                    _hoveringOver = Piece.ScrollPageRight;

                else
                    _hoveringOver = Piece.Other;

                // Finally, call an update if the piece being hovered changes
                if (_hoveringOver != oldHover)
                    Invalidate();
                #endregion

                // test if a resize over
                #region Mouse dragged functions - Resize columns or drag scroll bars
                if (_headersVisible)
                {
                    if (_resizing)
                    {
                        // New width = mouse X minus the column's left edge on screen. Example:
                        // widths 150 and 100, no scroll, resizing column 1. The edge is at 2 + 150
                        // = 152, so the mouse at 300 gives 148. Every column keeps at least 15 px.
                        Int32 resize = 2;
                        for (Int32 i = 0; i < _colBeingResized; i++)
                        {
                            resize += getColumnWidth(i);
                        }
                        Int32 newWidth = Math.Max(15, e.Location.X - (resize - _hScrollLeftPixel));
                        if (getColumnWidth(_colBeingResized) != newWidth)
                        {
                            // On an auto-sizing column this writes AutoSizedWidth, so the dragged
                            // width lasts until checkAutoSize re-measures the column after a row
                            // or text change.
                            setColumnWidth(_colBeingResized, newWidth);
                            calculateHScrollBarRegion();

                            Invalidate();
                        }
                    }
                    else
                    {
                        Point mousePos = e.Location;
                        // In the header band the cursor becomes a split cursor over a divider and
                        // the default cursor elsewhere.
                        if (mousePos.Y < 23)
                        {
                            if (translateXtoColumnBar(e.Location.X) > -1)
                                Cursor = Cursors.VSplit;
                            else
                                Cursor = Cursors.Default;
                        }
                        else
                            Cursor = Cursors.Default;
                    }
                }

                // Dragging sets the bottom edge to its position at the press plus the pointer's
                // travel, clamped to Min and Max, then derives _startRow and rebuilds the thumb.
                // Example: press at y 100 with the edge at 60, pointer now at 110 gives an edge of
                // 70. A move back to the press height returns early and skips the hovered-cell
                // stage.
                if (_vScrolling)
                {
                    Point mousePos = e.Location;
                    if (mousePos.Y == _scrollingMouseDown.Y)
                        return;

                    if (mousePos.Y > _scrollingMouseDown.Y)
                    {
                        Int32 down = mousePos.Y - _scrollingMouseDown.Y;
                        if (_scrollBarBottomPositionLast.Y + down <= _scrollBarBottomMax.Y)
                        {
                            if (_scrollBarBottomPosition.Y != _scrollBarBottomPositionLast.Y + down)
                            {                                
                                this._scrollBarBottomPosition.Y = _scrollBarBottomPositionLast.Y + down;
                                calculateStartRow();
                                calculateVScrollBarRegion();
                                Invalidate();
                            }
                        }
                        else
                        {
                            if (_scrollBarBottomPosition.Y != _scrollBarBottomMax.Y)
                            {
                                this._scrollBarBottomPosition.Y = _scrollBarBottomMax.Y;
                                calculateStartRow();
                                calculateVScrollBarRegion();
                                Invalidate();
                            }
                        }
                    }
                    else
                    {
                        Int32 up = _scrollingMouseDown.Y - e.Location.Y;
                        if (_scrollBarBottomPositionLast.Y - up >= _scrollBarBottomMin.Y)
                        {
                            if (_scrollBarBottomPosition.Y != _scrollBarBottomPositionLast.Y - up)
                            {
                                this._scrollBarBottomPosition.Y = _scrollBarBottomPositionLast.Y - up;
                                calculateStartRow();
                                calculateVScrollBarRegion();
                                Invalidate();
                            }
                        }
                        else
                        {
                            if (_scrollBarBottomPosition.Y != _scrollBarBottomMin.Y)
                            {
                                this._scrollBarBottomPosition.Y = _scrollBarBottomMin.Y;
                                calculateStartRow();
                                calculateVScrollBarRegion();
                                Invalidate();
                            }
                        }
                    }
                }
                else if (_hScrolling)
                {
                    // The horizontal drag works the same way on the right edge, deriving
                    // _hScrollLeftPixel through calculateLeftPixel.
                    Point mousePos = e.Location;
                    if (mousePos.X == _scrollingMouseDown.X)
                        return;

                    if (mousePos.X > _scrollingMouseDown.X)
                    {
                        Int32 right = mousePos.X - _scrollingMouseDown.X;
                        if (_scrollBarBottomPositionLast.X + right <= _scrollBarBottomMax.X)
                        {
                            if (_scrollBarBottomPosition.X != _scrollBarBottomPositionLast.X + right)
                            {
                                this._scrollBarBottomPosition.X = _scrollBarBottomPositionLast.X + right;
                                calculateLeftPixel();
                                calculateHScrollBarRegion();
                                Invalidate();
                            }
                        }
                        else
                        {
                            if (_scrollBarBottomPosition.X != _scrollBarBottomMax.X)
                            {
                                this._scrollBarBottomPosition.X = _scrollBarBottomMax.X;
                                calculateLeftPixel();
                                calculateHScrollBarRegion();
                                Invalidate();
                            }
                        }
                    }
                    else
                    {
                        Int32 left = _scrollingMouseDown.X - e.Location.X;
                        if (_scrollBarBottomPositionLast.X - left >= _scrollBarBottomMin.X)
                        {
                            if (_scrollBarBottomPosition.X != _scrollBarBottomPositionLast.X - left)
                            {
                                this._scrollBarBottomPosition.X = _scrollBarBottomPositionLast.X - left;
                                calculateLeftPixel();
                                calculateHScrollBarRegion();
                                Invalidate();
                            }
                        }
                        else
                        {
                            if (_scrollBarBottomPosition.X != _scrollBarBottomMin.X)
                            {
                                this._scrollBarBottomPosition.X = _scrollBarBottomMin.X;
                                calculateLeftPixel();
                                calculateHScrollBarRegion();
                                Invalidate();
                            }
                        }
                    }
                }
                #endregion

                #region Tooltips over cells :: get cell and color
                // get column
                Int32 columnMousedOver = translateXtoColumn(e.Location.X);
                // Walks the painted slots from the content top; the first slot whose bottom is
                // below the pointer gives the row. Example: headers on (top 22), start row 10, y =
                // 50: slot 10 ends at 42, slot 11 ends at 62, so row 11. A slot past the last row
                // or a pointer over the header clears the hovered cell.
                if (columnMousedOver > -1)
                {
                    #region get rows under mouse and set foreground color if text can't fit the length
                    Int32 rowTop = 2;
                    if (_headersVisible)
                        rowTop += _headerHeight;

                    if (e.Location.Y < rowTop)
                    {
                        if (_hoveredCell != null)
                        {
                            _hoveredCell = null;
                            Invalidate();
                        }
                    }
                    else
                    {
                        for (Int32 i = _startRow; i < _startRow + _vScrollPageSize + 1; i++)
                        {
                            if (i > _rows.Count - 1)
                            {
                                if (_hoveredCell != null)
                                {
                                    _hoveredCell = null;
                                    Invalidate();
                                }
                                break;
                            }
                            rowTop += _rowHeight;
                            if (e.Location.Y < rowTop)
                            {
                                if (_hoveredCell != _rows[i][columnMousedOver])
                                {
                                    _hoveredCell = _rows[i][columnMousedOver];
                                    Invalidate();
                                }
                                break;
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    if (_hoveredCell != null)
                    {
                        _hoveredCell = null;
                        Invalidate();
                    }
                }
                #endregion

                base.OnMouseMove(e);
            }
        }
        /// <summary>
        /// Arrow keys with any combination of Shift and Control are treated as input keys, so they
        /// reach OnKeyDown instead of moving focus to another control. Other keys are left to the
        /// base class.
        /// </summary>
        protected override Boolean IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Shift | Keys.Up:
                case Keys.Shift | Keys.Down:
                case Keys.Control | Keys.Up:
                case Keys.Control | Keys.Down:
                case Keys.Shift | Keys.Control | Keys.Up:
                case Keys.Shift | Keys.Control | Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Shift | Keys.Left:
                case Keys.Shift | Keys.Right:
                case Keys.Control | Keys.Left:
                case Keys.Control | Keys.Right:
                case Keys.Shift | Keys.Control | Keys.Left:
                case Keys.Shift | Keys.Control | Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }
        /// <summary>
        /// Keyboard navigation moves FocusedRow and keeps it on screen by adjusting _startRow.
        /// Without modifiers the selection is replaced; Shift extends it; Control alone moves focus
        /// without selecting in multi-select mode. In single-select mode every move selects only
        /// the focused row.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (Enabled)
            {
                if (_rows.Count > 0)
                {
                    // Allow both cntrl and shift to get pressed during these up and down keys too
                    if (e.KeyCode == Keys.Down)
                    {
                        // At the last row the key is passed on unchanged. With no focused row
                        // (-1), Down focuses row 0.
                        if (_rows.FocusedRow == _rows.Count - 1)
                        {
                            base.OnKeyDown(e);
                            return;
                        }
                        if ((e.Modifiers & Keys.Control) == 0 && (e.Modifiers & Keys.Shift) == 0 || !MultiSelect)
                            _rows.SelectionClear(true);

                        _rows.FocusedRow += 1;

                        if (MultiSelect)
                        {
                            // In multi-select mode the new focused row is added unless Control is
                            // held without Shift.
                            if ((e.Modifiers & Keys.Control) == 0 || ((e.Modifiers & Keys.Control) == Keys.Control && (e.Modifiers & Keys.Shift) == Keys.Shift))
                                _rows.SelectionAdd(_rows.FocusedRow);
                        }
                        else
                            _rows.SelectionAdd(_rows.FocusedRow);

                        // When focus moves below the page, the list scrolls by one row.
                        if (_rows.FocusedRow > _startRow + _vScrollPageSize - 1)
                        {
                            _startRow += 1;
                            calculateVScrollBarRegion();
                        }

                        Invalidate();
                    }
                    else if (e.KeyCode == Keys.Up)
                    {
                        // At row 0, or with no focused row, Up is passed on unchanged.
                        if (_rows.FocusedRow <= 0)
                        {
                            base.OnKeyDown(e);
                            return;
                        }
                        if ((e.Modifiers & Keys.Control) == 0 && (e.Modifiers & Keys.Shift) == 0 || !MultiSelect)
                            _rows.SelectionClear(true);

                        _rows.FocusedRow -= 1;

                        if (MultiSelect)
                        {
                            if ((e.Modifiers & Keys.Control) == 0 || ((e.Modifiers & Keys.Control) == Keys.Control && (e.Modifiers & Keys.Shift) == Keys.Shift))
                                _rows.SelectionAdd(_rows.FocusedRow);
                        }
                        else
                            _rows.SelectionAdd(_rows.FocusedRow);

                        if (_rows.FocusedRow < _startRow)
                        {
                            _startRow -= 1;
                            calculateVScrollBarRegion();
                        }

                        Invalidate();
                    }
                    else if (e.KeyCode == Keys.End)
                    {
                        // End clears the selection unless Control is held in multi-select mode,
                        // focuses the last row, and with Shift adds every row from the previous
                        // focus to the end; a previous focus of -1 starts from 0.
                        if ((e.Modifiers & Keys.Control) == 0 || !MultiSelect)
                            _rows.SelectionClear(true);

                        Int32 selectingFrom = _rows.FocusedRow;

                        _rows.FocusedRow = _rows.Count - 1;

                        if ((e.Modifiers & Keys.Shift) == Keys.Shift)
                        {
                            if (MultiSelect)
                            {
                                for (Int32 n = Math.Max(selectingFrom, 0); n <= _rows.FocusedRow; n++)
                                    _rows.SelectionAdd(n);
                            }
                            else
                                _rows.SelectionAdd(_rows.FocusedRow);
                        }
                        else if ((e.Modifiers & Keys.Control) == 0)
                            _rows.SelectionAdd(_rows.FocusedRow);
                        else if(!MultiSelect)
                            _rows.SelectionAdd(_rows.FocusedRow);


                        // The view jumps to the last full page, or to the top when all rows fit.
                        if (_rows.Count - _vScrollPageSize > 0)
                            _startRow = _rows.Count - _vScrollPageSize;
                        else
                            _startRow = 0;


                        calculateVScrollBarRegion();
                        Invalidate();
                    }
                    else if (e.KeyCode == Keys.Home)
                    {
                        // Home mirrors End: it focuses row 0 and, with Shift, adds rows from the
                        // previous focus down to 0.
                        if ((e.Modifiers & Keys.Control) == 0 || !MultiSelect)
                            _rows.SelectionClear(true);

                        Int32 selectingFrom = _rows.FocusedRow;

                        _rows.FocusedRow = 0;

                        if ((e.Modifiers & Keys.Shift) == Keys.Shift)
                        {
                            if (MultiSelect)
                            {
                                for (Int32 n = selectingFrom; n >= 0; n--)
                                    _rows.SelectionAdd(n);
                            }
                            else
                                _rows.SelectionAdd(_rows.FocusedRow);
                        }
                        else if ((e.Modifiers & Keys.Control) == 0)
                            _rows.SelectionAdd(_rows.FocusedRow);
                        else if (!MultiSelect)
                            _rows.SelectionAdd(_rows.FocusedRow);

                        _startRow = 0;

                        calculateVScrollBarRegion();
                        Invalidate();
                    }
                    else if (e.KeyCode == Keys.PageDown)
                    {
                        if ((e.Modifiers & Keys.Control) == 0 || !MultiSelect)
                            _rows.SelectionClear(true);

                        // Page Down scrolls a page with the same limits as the page-down region,
                        // focuses the last visible row, and with Shift adds rows from the previous
                        // focus to the new one. Example: 100 rows, 4 per page, start 0, focus 0:
                        // start becomes 4 and focus 7, and Shift selects rows 0 through 7.
                        if (_startRow + _vScrollPageSize < _rows.Count - _vScrollPageSize)
                            _startRow += _vScrollPageSize;
                        else if (_rows.Count - _vScrollPageSize < 0)
                            _startRow = 0;
                        else
                            _startRow = _rows.Count - _vScrollPageSize;

                        Int32 selectingFrom = _rows.FocusedRow;

                        if (_startRow + _vScrollPageSize - 1 > _rows.Count - 1)
                            _rows.FocusedRow = _rows.Count - 1;
                        else
                            _rows.FocusedRow = _startRow + _vScrollPageSize - 1;

                        if ((e.Modifiers & Keys.Shift) == Keys.Shift)
                        {
                            if (MultiSelect)
                            {
                                for (Int32 n = Math.Max(selectingFrom, 0); n <= _rows.FocusedRow; n++)
                                    _rows.SelectionAdd(n);
                            }
                            else
                                _rows.SelectionAdd(_rows.FocusedRow);
                        }
                        else if ((e.Modifiers & Keys.Control) == 0)
                            _rows.SelectionAdd(_rows.FocusedRow);
                        else if (!MultiSelect)
                            _rows.SelectionAdd(_rows.FocusedRow);

                        calculateVScrollBarRegion();
                        Invalidate();
                    }
                    else if (e.KeyCode == Keys.PageUp)
                    {
                        if ((e.Modifiers & Keys.Control) == 0 || !MultiSelect)
                            _rows.SelectionClear(true);

                        // Page Up scrolls back a page, floored at 0, focuses the first visible row
                        // and with Shift adds rows up to the previous focus.
                        if (_startRow - _vScrollPageSize >= 0)
                            _startRow -= _vScrollPageSize;
                        else
                            _startRow = 0;

                        Int32 selectingFrom = _rows.FocusedRow;

                        _rows.FocusedRow = _startRow;

                        if ((e.Modifiers & Keys.Shift) == Keys.Shift)
                        {
                            if (MultiSelect)
                            {
                                for (Int32 n = _rows.FocusedRow; n <= selectingFrom; n++)
                                    _rows.SelectionAdd(n);
                            }
                            else
                                _rows.SelectionAdd(_rows.FocusedRow);
                        }
                        else if ((e.Modifiers & Keys.Control) == 0)
                            _rows.SelectionAdd(_rows.FocusedRow);
                        else if (!MultiSelect)
                            _rows.SelectionAdd(_rows.FocusedRow);


                        calculateVScrollBarRegion();
                        Invalidate();
                    }
                    else if (e.KeyData == (Keys.Control | Keys.A))
                    {
                        // Ctrl+A must match exactly, so extra modifiers such as Shift leave the
                        // selection alone.
                        _rows.SelectAll();
                        Invalidate();
                    }
                }

                base.OnKeyDown(e);
            }
        }
        /// <summary>
        /// Clears hover when the pointer leaves, so no arrow stays highlighted; the designer code
        /// wires this to MouseLeave.
        /// </summary>
        private void ListBoxCtrl_MouseLeave(object sender, EventArgs e)
        {
            _hoveringOver = Piece.None;
            Invalidate();
        }

        #endregion

        #region Columns

        /// <summary>
        /// Column set changes can shift indexes, so the sort marker is dropped and the full layout
        /// is redone.
        /// </summary>
        private void cols_ColumnsCleared(Object o)
        {
            OnColumnCountChanged(_cols.Count);
            _sortedByColumn = -1;
            calculateAllRegions();
            calculateVScrollBarRegion();
            calculateHScrollBarRegion();
            Invalidate();
        }

        private void cols_ColumnRemoved(Object o, Column col)
        {
            OnColumnCountChanged(_cols.Count);
            _sortedByColumn = -1;
            calculateAllRegions();
            calculateVScrollBarRegion();
            calculateHScrollBarRegion();
            Invalidate();
        }

        private void cols_ColumnAdded(Object o, Column col)
        {
            OnColumnCountChanged(_cols.Count);
            _sortedByColumn = -1;
            calculateAllRegions();
            calculateVScrollBarRegion();
            calculateHScrollBarRegion();
            Invalidate();
        }

        #endregion

        #region Rows

        /// <summary>
        /// Adding a cell shifts the cells after it, so this column and every later one are flagged
        /// for re-measuring; the new widths are applied on the next layout pass.
        /// </summary>
        private void rows_RowItemAdded(Object o, RowItem rowitem, Int32 column)
        {
            for (Int32 i = column; i < _cols.Count; i++)
                _cols[i].NeedsResized = true;
            Invalidate();
        }

        /// <summary>
        /// Removing a cell shifts later cells left, so this column and every later one are flagged
        /// for re-measuring.
        /// </summary>
        private void rows_RowItemRemoved(Object o, RowItem rowitem, Int32 column)
        {
            for (Int32 i = column; i < _cols.Count; i++)
                _cols[i].NeedsResized = true;
            Invalidate();
        }

        /// <summary>
        /// Any column might have held the widest text, so every column is flagged before the layout
        /// is redone.
        /// </summary>
        private void rows_RowRemoved(Object o, Row row)
        {
            OnRowCountChanged(_rows.Count);
            for (Int32 i = 0; i < _cols.Count; i++)
                _cols[i].NeedsResized = true;
            calculateAllRegions();
            calculateVScrollBarRegion();
            calculateHScrollBarRegion();
            Invalidate();
        }

        /// <summary>
        /// With an active sort the rows are re-sorted so new rows land in order; that sort's event
        /// updates the header arrow. Batch adds arrive here once with a null row.
        /// </summary>
        private void rows_RowAdded(Object o, Row row)
        {
            OnRowCountChanged(_rows.Count);
            for (Int32 i = 0; i < _cols.Count; i++)
                _cols[i].NeedsResized = true;
            if (_sortedByColumn > -1)
                _rows.Sort(_sortedByColumn, _sortDescending);
            calculateAllRegions();
            calculateVScrollBarRegion();
            calculateHScrollBarRegion();
            Invalidate();
        }

        private void rows_RowsCleared(Object sender)
        {
            OnRowCountChanged(_rows.Count);
            for (Int32 i = 0; i < _cols.Count; i++)
                _cols[i].NeedsResized = true;
            calculateAllRegions();
            calculateVScrollBarRegion();
            calculateHScrollBarRegion();
            Invalidate();
        }

        /// <summary>
        /// Only the changed cell's column is flagged. No layout pass runs here, so its new width
        /// reaches the scroll ranges at the next calculateAllRegions call.
        /// </summary>
        private void rows_RowTextChanged(Object o, RowItem rowItem, Int32 column)
        {
                _cols[column].NeedsResized = true;
                Invalidate();
        }

        private void rows_RowSelectionChanged(Object o)
        {
            OnRowSelectionChanged();
            Invalidate();
        }

        /// <summary>
        /// Copies the collection's sort state. A cleared sort (-1) returns before repainting and
        /// before raising the public event.
        /// </summary>
        private void rows_RowsSorted(object o, Int32 primaryColumnIndex, Boolean primaryDescending, Int32 secondaryColumnIndex, Boolean secondaryDescending)
        {
            _sortedByColumn = primaryColumnIndex;
            _sortDescending = primaryDescending;
            if (_sortedByColumn == -1)
                return;
            
            Invalidate();
            OnRowsSorted(primaryColumnIndex, primaryDescending, secondaryColumnIndex, secondaryDescending);
        }

        #endregion

        /// <summary>
        /// Applies a row click using the modifier keys held at that moment. Ctrl+Shift adds the
        /// range between the focused row and the click without clearing. Ctrl toggles the clicked
        /// row. Shift replaces the selection with that range. A plain click replaces it with the
        /// clicked row. A missing focus (-1) counts as row 0. In single-select mode every click is
        /// a plain click.
        /// </summary>
        void modifySelection(Int32 index)
        {
            Boolean cntrlKey = (ModifierKeys & Keys.Control) == Keys.Control;
            Boolean shiftKey = (ModifierKeys & Keys.Shift) == Keys.Shift;

            #region Ctrl and Shift (select all between focused row and here)
            if (cntrlKey && shiftKey && MultiSelect == true)
            {
                if (_rows.FocusedRow == -1)
                    _rows.FocusedRow = 0;
                if (_rows.FocusedRow == index)
                    _rows.SelectionAdd(index);
                else if (_rows.FocusedRow < index)
                {
                    for (Int32 i = _rows.FocusedRow; i <= index; i++)
                        _rows.SelectionAdd(i);
                }
                else
                {
                    for (Int32 i = index; i <= _rows.FocusedRow; i++)
                        _rows.SelectionAdd(i);
                }

                return;
            }
            #endregion

            #region Ctrl normally (toggle list selection for item)
            if (cntrlKey && MultiSelect)
            {
                if (_rows.SelectionContains(_rows[index]))
                {
                    _rows.SelectionRemove(_rows[index]);
                }
                else
                    _rows.SelectionAdd(index);

                return;
            }
            #endregion

            #region Shift key (deselect previous and select all rows between the two points)
            if (shiftKey && MultiSelect)
            {
                if (_rows.FocusedRow == -1)
                    _rows.FocusedRow = 0;
                // This clear raises the selection event, unlike the silent clear used for a plain
                // click.
                _rows.SelectionClear();
                if (_rows.FocusedRow == index)
                    _rows.SelectionAdd(index);
                else if (_rows.FocusedRow < index)
                    for (Int32 i = _rows.FocusedRow; i <= index; i++)
                        _rows.SelectionAdd(i);
                else
                    for (Int32 i = index; i <= _rows.FocusedRow; i++)
                        _rows.SelectionAdd(i);

                return;
            }
            #endregion

            #region normal click (deselect all, select index)
            _rows.SelectionClear(true);
            _rows.SelectionAdd(index);

            return;
            #endregion
        }

        #region Collections
        /// <summary>
        /// A single cell: text, check flag, tag, and optional per-cell font style and text color.
        /// Text changes are reported through an internal event that the owning Row re-raises with
        /// the cell's column index.
        /// </summary>
        public class RowItem : IComparable<RowItem>
        {
            internal delegate void TextChangedEventHandler(Object o);

            String _text = "";
            Boolean _checked = false;
            Object _tag = null;
            System.Drawing.FontStyle? _fontStyle = null;
            Color? _color = null;

            public RowItem() { }
            /// <summary>
            /// Null text is stored as an empty string, so _text is never null when built through
            /// these members.
            /// </summary>
            public RowItem(String text)
            {
                if (text == null)
                    text = "";
                _text = text;
            }

            public String Text
            {
                get
                {
                    return _text;
                }
                set
                {
                    _text = (value ?? "");
                    OnTextChanged();
                }
            }

            /// <summary>
            /// Setting Checked raises no event; the control sees the change on its next paint.
            /// </summary>
            public Boolean Checked
            {
                get
                {
                    return _checked;
                }
                set
                {
                    _checked = value;
                }
            }

            public Object Tag
            {
                get
                {
                    return _tag;
                }
                set
                {
                    _tag = value;
                }
            }

            public System.Drawing.FontStyle? FontStyle
            {
                get
                {
                    return _fontStyle;
                }
                set
                {
                    _fontStyle = value;
                }
            }

            public Color? Color
            {
                get
                {
                    return _color;
                }
                set
                {
                    _color = value;
                }
            }
            /// <summary>
            /// Internal so that only the owning Row can subscribe; the Row looks up the cell's
            /// current index when it fires.
            /// </summary>
            internal event TextChangedEventHandler TextChanged;
            protected void OnTextChanged()
            {
                if (TextChanged != null)
                    TextChanged(this);
            }

            /// <summary>
            /// Orders two cells in stages. When both texts are empty, unchecked sorts before
            /// checked and ties fall through to the text comparison. When both texts parse as
            /// integers they compare numerically, so "9" comes before "10". When both parse as
            /// dates they compare by time. Anything else uses String.CompareTo, which is
            /// culture-sensitive.
            /// </summary>
            public Int32 CompareTo(RowItem other)
            {
                Int32 checkCompare = -1;
                if (String.IsNullOrEmpty(_text) && String.IsNullOrEmpty(other._text))
                {
                    checkCompare = _checked.CompareTo(other._checked);
                    if (checkCompare != 0)
                        return checkCompare;
                }
                else
                {
                    Boolean bothNumbers = false;
                    Int32 intMe = 0;
                    Int32 intOther = 0;
                    bothNumbers = Int32.TryParse(_text, out intMe);
                    if (bothNumbers)
                        bothNumbers = Int32.TryParse(other._text, out intOther);
                    if (bothNumbers)
                        return intMe.CompareTo(intOther);
                    bool bothDates = false;
                    DateTime dtMe;
                    DateTime dtOther = DateTime.Now;
                    bothDates = DateTime.TryParse(_text, out dtMe);
                    if (bothDates)
                        bothDates = DateTime.TryParse(other._text, out dtOther);
                    if (bothDates)
                        return dtMe.CompareTo(dtOther);
                }

                return _text.CompareTo(other._text);
            }
        }

        /// <summary>
        /// Ordered list of column definitions. Add, insert, remove and clear raise internal events
        /// that make the control re-layout; the indexer setters raise none.
        /// </summary>
        public class ColumnCollection
        {
            internal delegate void ColumnAddedEventHandler(Object o, Column col);
            internal event ColumnAddedEventHandler ColumnAdded;
            protected void OnColumnAdded(Column col)
            {
                if (ColumnAdded != null)
                    ColumnAdded(this, col);
            }

            internal delegate void ColumnRemovedEventHandler(Object o, Column col);
            internal event ColumnRemovedEventHandler ColumnRemoved;
            protected void OnColumnRemoved(Column col)
            {
                if (ColumnRemoved != null)
                    ColumnRemoved(this, col);
            }

            internal delegate void ColumnsClearedEventHandler(Object o);
            internal event ColumnsClearedEventHandler ColumnsCleared;
            protected void OnColumnsCleared()
            {
                if (ColumnsCleared != null)
                    ColumnsCleared(this);
            }

            List<Column> _items = new List<Column>();
            public ColumnCollection() { }
            
            /// <summary>
            /// Replacing a column through the indexer raises no event and skips the null and
            /// duplicate checks.
            /// </summary>
            public Column this[Int32 index]
            {
                get
                {
                    return _items[index];
                }
                set
                {
                    _items[index] = value;
                }
            }

            /// <summary>
            /// The name lookup returns the first column with that name, or null. The setter
            /// replaces the first match and throws when no column has the name.
            /// </summary>
            public Column this[String name]
            {
                get
                {
                    foreach (Column c in _items)
                    {
                        if (c.Name == name)
                            return c;
                    }
                    return null;
                }
                set
                {
                    for (Int32 i = 0; i < _items.Count; i++)
                        if (_items[i].Name == name)
                        {
                            _items[i] = value;
                            return;
                        }
                    throw new IndexOutOfRangeException("the specified name was not found in the list");
                }
            }

            /// <summary>
            /// Null and duplicate columns are rejected. Column does not override Equals, so
            /// duplicates are the same object, not columns with equal names.
            /// </summary>
            public void Add(Column col)
            {
                if (col == null)
                    throw new ArgumentNullException("col cannot be null");
                if (_items.Contains(col))
                    throw new ArgumentException("That column is already in the list");
                _items.Add(col);
                OnColumnAdded(col);
            }

            /// <summary>
            /// Null and already-present columns are skipped silently; each added column raises its
            /// own event, so every one triggers a full layout pass in the control.
            /// </summary>
            public void AddRange(Column[] cols)
            {
                if (cols == null)
                    throw new ArgumentNullException("cols array cannot be null");
                for (Int32 i = 0; i < cols.Length; i++)
                {
                    if (cols[i] != null && !_items.Contains(cols[i]))
                        Add(cols[i]);
                }
            }
            public void AddRange(ColumnCollection colCollection)
            {
                if (colCollection == null)
                    throw new ArgumentNullException("colCollection array cannot be null");
                for (Int32 i = 0; i < colCollection.Count; i++)
                {
                    if (colCollection[i] != null && !_items.Contains(colCollection[i]))
                        Add(colCollection[i]);
                }
            }

            public void Clear()
            {
                _items.Clear();
                OnColumnsCleared();
            }

            public Boolean Remove(Column col)
            {
                Boolean returner = _items.Remove(col);
                if (returner)
                    OnColumnRemoved(col);
                return returner;
            }

            /// <summary>
            /// A missing name makes this[name] return null, and removing null finds nothing, so the
            /// result is false and no event is raised.
            /// </summary>
            public Boolean Remove(String name)
            {
                Column col = this[name];
                return Remove(col);
            }

            public void Insert(Int32 index, Column col)
            {
                if (col == null)
                    throw new ArgumentNullException("col cannot be null");
                if (_items.Contains(col))
                    throw new ArgumentException("That column is already in the list");

                _items.Insert(index, col);
                OnColumnAdded(col);
            }

            /// <summary>
            /// Inserts from the last column to the first at the same index, so the final order
            /// matches the array. Example: [A, B, C] at index 1 into [X, Y] gives X, A, B, C, Y.
            /// Exceptions from Insert, such as an index out of range, are swallowed, so those
            /// columns are skipped.
            /// </summary>
            public void InsertRange(Int32 index, Column[] cols)
            {
                if (cols == null)
                    throw new ArgumentNullException();

                for (Int32 i = cols.Length - 1; i > -1; i--)
                {
                    if (cols[i] != null && !_items.Contains(cols[i]))
                    {
                        try 
                        {
                            Insert(index, cols[i]);
                        } 
                        catch { }
                    }
                }
            }

            /// <summary>
            /// Same reverse insertion for a collection; a null entry makes Insert throw, which is
            /// swallowed.
            /// </summary>
            public void InsertRange(Int32 index, ColumnCollection cols)
            {
                if (cols == null)
                    throw new ArgumentNullException();

                for (Int32 i = cols.Count - 1; i > -1; i--)
                {
                    if (!_items.Contains(cols[i]))
                    {
                        try 
                        {
                            Insert(index, cols[i]);
                        } 
                        catch { }
                    }
                }
            }

            /// <summary>
            /// Unlike Add, this throws on null instead of returning false.
            /// </summary>
            public Boolean Contains(Column col)
            {
                if (col == null)
                    throw new ArgumentNullException();

                for (Int32 i = 0; i < _items.Count; i++)
                {
                    if (_items[i] == col)
                        return true;
                }

                return false;
            }

            public Int32 IndexOf(Column col)
            {
                return _items.IndexOf(col);
            }

            public Int32 IndexOf(Column col, Int32 index)
            {
                return _items.IndexOf(col, index);
            }

            public Int32 IndexOf(Column col, Int32 index, Int32 count)
            {
                return _items.IndexOf(col, index, count);
            }

            public Int32 IndexOf(String name)
            {
                for (Int32 i = 0; i < _items.Count; i++)
                    if (_items[i].Name == name)
                        return i;

                return - 1;
            }

            public Int32 IndexOf(string name, Int32 index)
            {
                for (Int32 i = index; i < _items.Count; i++)
                    if (_items[i].Name == name)
                        return i;

                return - 1;
            }

            /// <summary>
            /// Searches at most count columns from index, stopping early at the end of the list.
            /// </summary>
            public Int32 IndexOf(string name, Int32 index, Int32 count)
            {
                for (Int32 i = index; i < index + count && i < _items.Count; i++)
                    if (_items[i].Name == name)
                        return i;

                return - 1;
            }

            public Int32 Count
            {
                get
                {
                    return _items.Count;
                }
            }

            public Column[] ToArray()
            {
                return _items.ToArray();
            }
            #region Quick access to specific column props
            public void HideAll(Boolean hidden)
            {
                for (Int32 i = 0; i < _items.Count; i++)
                    _items[i].Hidden = hidden;
            }
            public void SortableAll(Boolean sortable)
            {
                for (Int32 i = 0; i < _items.Count; i++)
                    _items[i].Sortable = sortable;
            }
            #endregion
        }

        /// <summary>
        /// Column definition: name, header text, width, type and flags. _autoSizedWidth starts at
        /// -1 and _needsResized starts true, so the first layout pass measures auto-sized and
        /// single columns. Type defaults to Label.
        /// </summary>
        public class Column
        {
            public enum ColumnType
            {
                 Label,
                 CheckBox
            }
            String _name = "";
            String _text = "column";
            Int32 _width = 150;
            Boolean _hidden = false;
            Boolean _sortable = true;
            ColumnType _type;
            HorizontalAlignment _alignment;
            Object _tag;
            Boolean _autoSizeWidth = false;
            Int32 _autoSizedWidth = -1;
            Boolean _needsResized = true;

            public Column() { }
            /// <summary>
            /// The constructors assign through the properties, so the name null check and the 15 px
            /// width floor apply.
            /// </summary>
            public Column(String name, String text, Int32 width, ColumnType type)
            {
                Name = name;
                Text = text;
                Width = width;
                Type = type;
            }
            public Column(String name, String text, Int32 width)
            {
                Name = name;
                Text = text;
                Width = width;
            }
            public Column(String name, String text)
            {
                Name = name;
                Text = text;
            }
            public Column(String name, Int32 width)
            {
                Name = name;
                Width = width;
            }
            public Column(String name)
            {
                Name = name;
            }

            public String Name
            {
                get
                {
                    return _name;
                }
                set
                {
                    if (value == null)
                        throw new ArgumentNullException("Null names are not permissible on columns");
                    _name = value;
                }
            }

            public String Text
            {
                get
                {
                    return _text;
                }
                set
                {
                    _text = (value ?? "");
                }
            }

            /// <summary>
            /// Widths below 15 are raised to 15.
            /// </summary>
            public Int32 Width
            {
                get
                {
                    return _width;
                }
                set
                {
                    if (value < 15)
                        _width = 15;
                    else
                    _width = value;
                }
            }

            /// <summary>
            /// The setter flags the column for re-measuring even when auto-size is switched off.
            /// </summary>
            public Boolean AutoSizeWidth
            {
                get
                {
                    return _autoSizeWidth;
                }
                set
                {
                    _needsResized = true;
                    _autoSizeWidth = value;
                }
            }

            public Boolean Sortable
            {
                get
                {
                    return _sortable;
                }
                set
                {
                    _sortable = value;
                }
            }

            public Boolean Hidden
            {
                get
                {
                    return _hidden;
                }
                set
                {
                    _hidden = value;
                }
            }

            public ColumnType Type
            {
                get
                {
                    return _type;
                }
                set
                {
                    _type = value;
                }
            }

            public HorizontalAlignment Alignment
            {
                get
                {
                    return _alignment;
                }
                set
                {
                    _alignment = value;
                }
            }

            public Object Tag
            {
                get
                {
                    return _tag;
                }
                set
                {
                    _tag = value;
                }
            }

            internal Boolean NeedsResized 
            {
                get
                {
                    return _needsResized;
                }
                set
                {
                    _needsResized = value;
                }
            }

            /// <summary>
            /// The width used when AutoSizeWidth is on or the column stands alone. It is set by
            /// measuring, by the single-column stretch in OnPaint, and by header drags, which keep
            /// at least 15 px; the setter itself has no minimum.
            /// </summary>
            internal Int32 AutoSizedWidth
            {
                get
                {
                    return _autoSizedWidth;
                }
                set
                {
                    _autoSizedWidth = value;
                }
            }
        }

        /// <summary>
        /// Holds the rows, the selection, the focused index and the sort state. The selection
        /// stores Row references, so selected rows stay selected when sorting moves them. Each row
        /// added through these methods is subscribed to, and its cell events are re-raised with the
        /// same arguments.
        /// </summary>
        public class RowCollection : IEnumerable<Row>
        {
            internal delegate void RowAddedEventHandler(Object o, Row row);
            internal delegate void RowRemovedEventHandler(Object o, Row row);
            internal delegate void RowItemAddedEventHandler(Object o, RowItem rowItem, Int32 column);
            internal delegate void RowItemRemovedEventHandler(Object o, RowItem rowItem, Int32 column);
            internal delegate void RowsClearedEventHandler(Object o);
            internal delegate void RowSelectionChangedEventHandler(Object o);
            internal delegate void RowTextChangedEventHandler(Object o, RowItem rowItem, Int32 column);
            internal delegate void RowsSortedEventHandler(Object o, Int32 primaryColumnIndex, Boolean primaryDescending, Int32 secondaryColumnIndex, Boolean secondaryDescending);

            internal event RowRemovedEventHandler RowRemoved;
            protected void OnRowRemoved(Row row)
            {
                if (RowRemoved != null)
                    RowRemoved(this, row);
            }

            internal event RowAddedEventHandler RowAdded;
            protected void OnRowAdded(Row row)
            {
                if (RowAdded != null)
                    RowAdded(this, row);
            }

            internal event RowsClearedEventHandler RowsCleared;
            protected void OnRowsCleared()
            {
                if (RowsCleared != null)
                    RowsCleared(this);
            }

            internal event RowItemRemovedEventHandler RowItemRemoved;
            protected void OnRowItemRemoved(RowItem rowItem, Int32 column)
            {
                if (RowItemRemoved != null)
                    RowItemRemoved(this, rowItem, column);
            }

            internal event RowItemAddedEventHandler RowItemAdded;
            protected void OnRowItemAdded(RowItem rowItem, Int32 column)
            {
                if (RowItemAdded != null)
                    RowItemAdded(this, rowItem, column);
            }

            internal event RowSelectionChangedEventHandler RowSelectionChanged;
            protected void OnRowSelectionChanged()
            {
                if (RowSelectionChanged != null)
                    RowSelectionChanged(this);
            }

            internal event RowTextChangedEventHandler RowTextChanged;
            protected void OnRowTextChanged(RowItem rowItem, Int32 column)
            {
                if (RowTextChanged != null)
                    RowTextChanged(this, rowItem, column);
            }

            internal event RowsSortedEventHandler RowsSorted;
            /// <summary>
            /// The current column and direction come from the latest primary sort; the sticky
            /// column and direction hold the previous primary sort and order rows that tie on the
            /// current one.
            /// </summary>
            Boolean _sortStickyDesc = false;
            Boolean _sortCurrentDesc = false;
            protected void OnRowsSorted()
            {
                if (RowsSorted != null)
                    RowsSorted(this, _sortCurrentColumn, _sortCurrentDesc, _sortStickyColumn, _sortStickyDesc);
            }

            List<Row> _items = new List<Row>();
            List<Row> _selectedRows = new List<Row>();
            Int32 _focusedRow = -1; // Index of -1 is No row in focus, and index of 0 and above is a row in focus
            Boolean _sortStickyMode = true;
            Int32 _sortStickyColumn = -1;
            Int32 _sortCurrentColumn = -1;

            public RowCollection() { }
            /// <summary>
            /// Values at or beyond the row count are ignored; -1 means no focused row.
            /// </summary>
            public Int32 FocusedRow
            {
                get
                {
                    return _focusedRow;
                }
                set
                {
                    if (value < _items.Count)
                        _focusedRow = value;
                }
            }
            /// <summary>
            /// Indexes are looked up at call time and come back in selection order, not row order.
            /// Example: selecting row 5 and then row 2 gives [5, 2].
            /// </summary>
            public Int32[] SelectedIndexes
            {
                get
                {
                    List<Int32> returner = new List<Int32>();

                    for (Int32 i = 0; i < _selectedRows.Count; i++)
                        returner.Add(_items.IndexOf(_selectedRows[i]));

                    return returner.ToArray();
                }
            }
            public Row[] SelectedRows
            {
                get
                {
                    return _selectedRows.ToArray();
                }
            }
            public Row this[Int32 index]
            {
                get
                {
                    return _items[index];
                }
                set
                {
                    _items[index] = value;
                }
            }
            
            /// <summary>
            /// Adds without raising an event, so the range methods can raise a single event for the
            /// whole batch.
            /// </summary>
            void add(Row row)
            {
                if (row == null)
                    throw new ArgumentNullException("row cannot be null");
                if (_items.Contains(row))
                    throw new ArgumentException("That Row is already in the list");
                _items.Add(row);
                row.RowItemAdded += new Row.RowItemAddedEventHandler(row_RowItemAdded);
                row.RowItemRemoved += new Row.RowItemRemovedEventHandler(row_RowItemRemoved);
                row.RowTextChanged += new Row.RowTextChangedEventHandler(row_RowTextChanged);
            }

            public void Add(Row row)
            {
                add(row);
                OnRowAdded(row);
            }

            /// <summary>
            /// Rows that fail (null or already present) are skipped silently. One RowAdded with a
            /// null row follows a batch that added anything, so the control re-sorts and lays out
            /// once.
            /// </summary>
            public void AddRange(Row[] rows)
            {
                if (rows == null)
                    throw new ArgumentNullException("rows array cannot be null");

                Int32 rowsWereAdded = 0;
                for (Int32 i = 0; i < rows.Length; i++)
                {
                    try
                    {
                        add(rows[i]);
                        rowsWereAdded++;
                    }
                    catch { }
                }
                if (rowsWereAdded > 0)
                    OnRowAdded(null);
            }
            public void AddRange(RowCollection rows)
            {
                if (rows == null)
                    throw new ArgumentNullException("rows array cannot be null");

                Int32 rowsWereAdded = 0;
                for (Int32 i = 0; i < rows.Count; i++)
                {
                    try
                    { 
                        add(rows[i]);
                        rowsWereAdded++;
                    }
                    catch { }
                }
                if (rowsWereAdded > 0)
                    OnRowAdded(null);
            }

            /// <summary>
            /// Unsubscribing with new delegate instances works because delegates compare equal by
            /// target and method. The order here is: reset focus, empty the list, clear the
            /// selection (raising the selection event if anything was selected), then raise
            /// RowsCleared.
            /// </summary>
            public void Clear()
            {
                for (Int32 i = 0; i < _items.Count; i++)
                {
                    _items[i].RowItemAdded -= new Row.RowItemAddedEventHandler(row_RowItemAdded);
                    _items[i].RowItemRemoved -= new Row.RowItemRemovedEventHandler(row_RowItemRemoved);
                    _items[i].RowTextChanged -= new Row.RowTextChangedEventHandler(row_RowTextChanged);
                }
                _focusedRow = -1;
                _items.Clear();
                SelectionClear();
                OnRowsCleared();
            }
            
            /// <summary>
            /// The row leaves the selection first, which can raise the selection event, and then
            /// RowRemoved is raised. Focus resets to -1 if it now points past the end. Example: 5
            /// rows with focus 4; removing any row leaves 4 rows, so focus becomes -1.
            /// </summary>
            public Boolean Remove(Row row)
            {
                Boolean returner = _items.Remove(row);
                if (returner)
                {
                    SelectionRemove(row);
                    row.RowItemAdded -= new Row.RowItemAddedEventHandler(row_RowItemAdded);
                    row.RowItemRemoved -= new Row.RowItemRemovedEventHandler(row_RowItemRemoved);
                    row.RowTextChanged -= new Row.RowTextChangedEventHandler(row_RowTextChanged);
                    OnRowRemoved(row);
                }
                if (FocusedRow >= _items.Count)
                    FocusedRow = -1;

                return returner;
            }

            /// <summary>
            /// An index equal to the count appends to the end; negative indexes throw.
            /// </summary>
            void insert(Int32 index, Row row)
            {
                if (row == null)
                    throw new ArgumentNullException("row cannot be null");
                if (_items.Contains(row))
                    throw new ArgumentException("That Row is already in the list");
                if (index < 0)
                    throw new IndexOutOfRangeException("Index less than 0");

                if (index < _items.Count)
                {
                    _items.Insert(index, row);
                }
                else if (index == _items.Count)
                    _items.Add(row);

                row.RowItemAdded += new Row.RowItemAddedEventHandler(row_RowItemAdded);
                row.RowItemRemoved += new Row.RowItemRemovedEventHandler(row_RowItemRemoved);
                row.RowTextChanged += new Row.RowTextChangedEventHandler(row_RowTextChanged);
            }
            public void Insert(Int32 index, Row row)
            {
                insert(index, row);
                OnRowAdded(row);
            }
            /// <summary>
            /// Inserts in reverse at the same index so the final order matches the array. Null and
            /// already-present rows are skipped, and an empty array throws. One null-row event
            /// follows.
            /// </summary>
            public void InsertRange(Int32 index, Row[] rows)
            {
                if (rows == null || rows.Length == 0)
                    throw new ArgumentNullException();
                if (index < 0)
                    throw new IndexOutOfRangeException("Index less than 0");

                Int32 rowsWereAdded = 0;
                for (Int32 i = rows.Length - 1; i > -1; i--)
                {
                    if (rows[i] != null && !_items.Contains(rows[i]))
                    {
                        insert(index, rows[i]);
                        rowsWereAdded++;
                    }
                }
                if (rowsWereAdded > 0)
                    OnRowAdded(null);
            }
            public void InsertRange(Int32 index, RowCollection rows)
            {
                if (rows == null || rows.Count == 0)
                    throw new ArgumentNullException();
                if (index < 0)
                    throw new IndexOutOfRangeException("Index less than 0");

                Int32 rowsWereAdded = 0;
                for (Int32 i = rows.Count - 1; i > -1; i--)
                {
                    if (!_items.Contains(rows[i]))
                    {
                        insert(index, rows[i]);
                        rowsWereAdded++;
                    }
                }
                if (rowsWereAdded > 0)
                    OnRowAdded(null);
            }

            public Boolean Contains(Row row)
            {
                if (row == null)
                    throw new ArgumentNullException();

                for (Int32 i = 0; i < _items.Count; i++)
                {
                    if (_items[i] == row)
                        return true;
                }

                return false;
            }

            public Int32 IndexOf(Row row)
            {
                return _items.IndexOf(row);
            }

            public Int32 IndexOf(Row row, Int32 index)
            {
                return _items.IndexOf(row, index);
            }

            public Int32 IndexOf(Row row, Int32 index, Int32 count)
            {
                return _items.IndexOf(row, index, count);
            }

            public Row Get(Int32 index)
            {
                return _items[index];
            }

            public Int32 Count
            {
                get
                {
                    return _items.Count;
                }
            }

            public Row[] ToArray()
            {
                return _items.ToArray();
            }

            /// <summary>
            /// The event is raised only if something was actually selected; the overload below can
            /// also suppress it.
            /// </summary>
            public void SelectionClear()
            {
                if (_selectedRows.Count > 0)
                {
                    _selectedRows.Clear();
                    OnRowSelectionChanged();
                }
            }
            public void SelectionClear(Boolean suppressEvent)
            {
                if (_selectedRows.Count > 0)
                {
                    _selectedRows.Clear();
                    if(!suppressEvent)
                        OnRowSelectionChanged();
                }
            }
            /// <summary>
            /// Raises the selection event even when every row was already selected.
            /// </summary>
            public void SelectAll()
            {
                _selectedRows.Clear();
                for (Int32 i = 0; i < _items.Count; i++)
                    _selectedRows.Add(_items[i]);
                OnRowSelectionChanged();
            }
            /// <summary>
            /// An out-of-range index throws. A row that is already selected is ignored without
            /// raising an event.
            /// </summary>
            public void SelectionAdd(Int32 index)
            {
                if (index < 0 || index >= _items.Count)
                    throw new ArgumentOutOfRangeException();

                if (_selectedRows.Contains(_items[index]))
                    return;

                _selectedRows.Add(_items[index]);
                OnRowSelectionChanged();
            }
            public void SelectionAdd(Row row)
            {
                if (!_items.Contains(row))
                    throw new ArgumentOutOfRangeException();

                if (_selectedRows.Contains(row))
                    return;

                _selectedRows.Add(row);
                OnRowSelectionChanged();
            }
            public void SelectionRemove(Row row)
            {
                if (_selectedRows.Remove(row))
                    OnRowSelectionChanged();
            }
            /// <summary>
            /// Returns false for indexes outside the list instead of throwing, which lets painting
            /// test the extra slot below the last row.
            /// </summary>
            public Boolean SelectionContains(Int32 index)
            {
                return (_items.Count > 0) && index > -1 && (index < _items.Count) && _selectedRows.Contains(_items[index]);
            }
            public Boolean SelectionContains(Row row)
            {
                return _selectedRows.Contains(row);
            }

            /// <summary>
            /// Sorts ascending by the column with quickSort, reverses the list for descending
            /// order, then orders each run of tied rows by the sticky column. When the primary
            /// column changes, the old primary becomes the sticky one. Example: sorting by name and
            /// then by age leaves rows sorted by age, with equal ages ordered by name. Column -1
            /// clears both columns and reports the cleared sort.
            /// </summary>
            public void Sort(Int32 colIndex, Boolean descending)
            {
                if (colIndex == -1)
                {
                    _sortCurrentColumn = -1;
                    _sortStickyColumn = -1;
                    OnRowsSorted();
                    return;
                }
                if (colIndex != _sortCurrentColumn)
                {
                    _sortStickyColumn = _sortCurrentColumn;
                    _sortStickyDesc = _sortCurrentDesc;
                }
                _sortCurrentColumn = colIndex;
                _sortCurrentDesc = descending;
                // mainstream-sort
                if (_items.Count > 0)
                {
                    quickSort(0, _items.Count - 1, colIndex);
                    if (descending)
                        _items.Reverse();
                    if (_sortStickyMode && _sortStickyColumn > -1)
                        stickySortDuplicates(colIndex);
                }
                OnRowsSorted();
            }

            /// <summary>
            /// Setting the current column to the secondary first makes the inner Sort move it into
            /// the sticky slot. Example: Sort(2, false, 0, true) sorts by column 2 ascending, with
            /// ties ordered by column 0 descending. If both columns are equal, the inner Sort does
            /// not change the sticky column.
            /// </summary>
            public void Sort(Int32 primaryColumnIndex, Boolean primaryDescending, Int32 secondaryColumnIndex, Boolean secondaryDescending)
            {
                _sortCurrentColumn = secondaryColumnIndex;
                _sortCurrentDesc = secondaryDescending;

                Sort(primaryColumnIndex, primaryDescending);
            }

            /// <summary>
            /// Scans neighbouring rows for runs with equal primary values and reorders each run.
            /// Example: primary values A, A, B, C, C, C give runs [0, 2), [2, 3) and [3, 6).
            /// Equality uses RowItem.CompareTo, so "10" and "010" count as equal.
            /// </summary>
            void stickySortDuplicates(Int32 colIndex)
            {
                if (_items.Count == 1)
                    return;

                Int32 subsetBegin = 0;
                Int32 i = 1;

                for (; i < _items.Count; i++)
                {
                    if (_items[i][colIndex].CompareTo(_items[i - 1][colIndex]) != 0)
                    {
                        if (subsetBegin != i && i > 0)
                            stickySortSubset(subsetBegin, i);
                        subsetBegin = i;
                    }
                }
                if (subsetBegin != i)
                    stickySortSubset(subsetBegin, i);
            }

            /// <summary>
            /// Builds the run in a new list by insertion: each row goes before the first row it
            /// compares less than or equal to on the sticky column, giving ascending order. The
            /// list is reversed for a descending sticky sort and written back over positions begin
            /// to end − 1.
            /// </summary>
            void stickySortSubset(Int32 begin, Int32 end)
            {
                List<Row> subset = new List<Row>();
                subset.Add(_items[begin]);

                for (Int32 i = begin + 1; i < end; i++)
                {
                    Boolean addedRow = false;
                    for (Int32 j = 0; j < subset.Count; j++)
                    {
                        if (_items[i][_sortStickyColumn].CompareTo(subset[j][_sortStickyColumn]) <= 0)
                        {
                            subset.Insert(j, _items[i]);
                            addedRow = true;
                            break;
                        }
                    }
                    if (!addedRow)
                        subset.Add(_items[i]);
                }

                if (_sortStickyDesc)
                    subset.Reverse();

                for (Int32 i = 0; i < subset.Count; i++)
                    _items[begin + i] = subset[i];

            }

            /// <summary>
            /// Partitions around the middle row's cell value, swapping rows from both ends until
            /// the indexes cross, then recurses into each side. The result is ascending by
            /// RowItem.CompareTo, and every row must have a cell at colIndex.
            /// </summary>
            void quickSort(Int32 left, Int32 right, Int32 colIndex)
            {
                Int32 i = left;
                Int32 j = right;

                Int32 mid = (left + right) / 2;

                Row pivot = _items[mid];
                Row swap = null;

                do
                {
                    while (_items[i][colIndex].CompareTo(pivot[colIndex]) < 0 && i < _items.Count) i++;
                    
                    while (_items[j][colIndex].CompareTo(pivot[colIndex]) > 0 && j > 0) j--;

                    if (i <= j)
                    {
                        swap = _items[i];
                        _items[i++] = _items[j];
                        _items[j--] = swap;
                    }
                } while (i <= j);

                if (left < j)
                    quickSort(left, j, colIndex);

                if (i < right)
                    quickSort(i, right, colIndex);
            }

            /// <summary>
            /// These forwarders re-raise each subscribed row's cell events from the collection, so
            /// the control needs only one subscription.
            /// </summary>
            void row_RowItemRemoved(Object o, RowItem rowitem, Int32 column)
            {
                OnRowItemRemoved(rowitem, column);
            }

            void row_RowItemAdded(Object o, RowItem rowitem, Int32 column)
            {
                OnRowItemAdded(rowitem, column);
            }

            void row_RowTextChanged(Object o, RowItem rowItem, Int32 column)
            {
                OnRowTextChanged(rowItem, column);
            }

            /// <summary>
            /// Enumerates the live list; adding or removing rows during enumeration makes the List
            /// enumerator throw.
            /// </summary>
            public IEnumerator<Row> GetEnumerator()
            {
                return _items.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return _items.GetEnumerator();
            }
        }

        /// <summary>
        /// One row of cells; a cell's position is the index of the column it is drawn under. Cell
        /// additions, removals and text changes are re-raised with the cell's index for the
        /// collection to forward.
        /// </summary>
        public class Row
        {
            internal delegate void RowItemAddedEventHandler(Object o, RowItem rowitem, Int32 column);
            internal event RowItemAddedEventHandler RowItemAdded;
            protected void OnRowItemAdded(RowItem rowitem, Int32 column)
            {
                if (RowItemAdded != null)
                    RowItemAdded(this, rowitem, column);
            }

            internal delegate void RowItemRemovedEventHandler(Object o, RowItem rowitem, Int32 column);
            internal event RowItemRemovedEventHandler RowItemRemoved;
            protected void OnRowItemRemoved(RowItem rowitem, Int32 column)
            {
                if (RowItemRemoved != null)
                    RowItemRemoved(this, rowitem, column);
            }

            internal delegate void RowTextChangedEventHandler(Object o, RowItem rowItem, Int32 column);
            internal event RowTextChangedEventHandler RowTextChanged;
            protected void OnRowTextChanged(RowItem rowItem, Int32 column)
            {
                if (RowTextChanged != null)
                    RowTextChanged(this, rowItem, column);
            }

            /// <summary>
            /// Free slots for the caller's data; the control itself does not read them.
            /// </summary>
            object _mapping;
            object _tag;

            List<RowItem> _items = new List<RowItem>();
            public Object Mapping
            {
                get
                {
                    return _mapping;
                }
                set
                {
                    _mapping = value;
                }
            }

            public Object Tag
            {
                get
                {
                    return _tag;
                }
                set
                {
                    _tag = value;
                }
            }

            public RowItem this[Int32 index]
            {
                get
                {
                    return _items[index];
                }
                set
                {
                    _items[index] = value;
                }
            }

            /// <summary>
            /// Null and duplicate cells are rejected; the event reports the new cell's index, which
            /// is Count − 1.
            /// </summary>
            public void Add(RowItem rowitem)
            {
                if (rowitem == null)
                    throw new ArgumentNullException("rowitem cannot be null");
                if (_items.Contains(rowitem))
                    throw new ArgumentException("That RowItem is already in the row");
                _items.Add(rowitem);
                rowitem.TextChanged += new RowItem.TextChangedEventHandler(rowitem_TextChanged);
                OnRowItemAdded(rowitem, _items.Count-1);
            }

            /// <summary>
            /// Clearing unsubscribes from the cells and raises no event, so the control does not
            /// learn about it through this path.
            /// </summary>
            public void Clear()
            {
                foreach (RowItem ri in _items)
                {
                    ri.TextChanged -= new RowItem.TextChangedEventHandler(rowitem_TextChanged);
                }
                _items.Clear();
            }

            /// <summary>
            /// The index is taken before removal, so the event reports the position the cell had.
            /// </summary>
            public Boolean Remove(RowItem rowitem)
            {
                Int32 index = _items.IndexOf(rowitem);
                Boolean returner = _items.Remove(rowitem);
                if (returner)
                    OnRowItemRemoved(rowitem, index);
                rowitem.TextChanged -= new RowItem.TextChangedEventHandler(rowitem_TextChanged);
                return returner;
            }

            public void RemoveAt(Int32 index)
            {
                RowItem rowitem = _items[index];
                Remove(rowitem);
                OnRowItemRemoved(rowitem, index);
            }

            /// <summary>
            /// The event reports the insertion index; cells after it shift right, and the control
            /// flags this column and every later one for re-measuring.
            /// </summary>
            public void Insert(Int32 index, RowItem rowitem)
            {
                if (rowitem == null)
                    throw new ArgumentNullException("rowitem cannot be null");
                if (_items.Contains(rowitem))
                    throw new ArgumentException("That RowItem is already in the row");

                _items.Insert(index, rowitem);
                rowitem.TextChanged += new RowItem.TextChangedEventHandler(rowitem_TextChanged);
                OnRowItemAdded(rowitem, index);
            }

            /// <summary>
            /// Unlike Add, this throws on null instead of returning false.
            /// </summary>
            public Boolean Contains(RowItem rowitem)
            {
                if (rowitem == null)
                    throw new ArgumentNullException();

                for (Int32 i = 0; i < _items.Count; i++)
                {
                    if (_items[i] == rowitem)
                        return true;
                }

                return false;
            }

            public Int32 IndexOf(RowItem rowitem)
            {
                return _items.IndexOf(rowitem);
            }

            public Int32 IndexOf(RowItem rowitem, Int32 index)
            {
                return _items.IndexOf(rowitem, index);
            }

            public Int32 IndexOf(RowItem rowitem, Int32 index, Int32 count)
            {
                return _items.IndexOf(rowitem, index, count);
            }

            public Int32 Count
            {
                get
                {
                    return _items.Count;
                }
            }

            public RowItem[] ToArray()
            {
                return _items.ToArray();
            }
            
            /// <summary>
            /// The index is looked up when the text changes, so it reflects the cell's current
            /// position.
            /// </summary>
            void rowitem_TextChanged(Object o)
            {
                Int32 index = _items.IndexOf((RowItem)o);
                OnRowTextChanged((RowItem)o, index);
            }
        }
        #endregion
    }
}
