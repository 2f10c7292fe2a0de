/*
 * Draws a container panel with rounded corners, an optional gradient background, gloss, borders
 * and a drop shadow, plus an optional group title. The title is drawn as a tab above the panel or
 * as a bar along its bottom, left or right edge. Setters store a value and, when it changes
 * geometry, call calculateRectangles, which caches every rectangle later read by OnPaint, the
 * mouse handlers and the hit test isMouseOnTitle. The mouse handlers move the title and its
 * context-menu icon between Normal, Selected and Pressed states and invalidate the affected area.
 * On release they raise GroupTitleClick or GroupTitleContextualMenuIconClick. Mouse enter and
 * leave events of child controls are forwarded to the panel, so moving onto a child keeps the
 * panel's hover state.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ZaldeTia
{
    /// <summary>
    /// ParentControlDesigner lets the Windows Forms designer drop other controls onto this panel at
    /// design time, which matches the ContainerControl style set in the constructor.
    /// </summary>
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design")]
    public class PanelCtrl : UserControl
    {
        /// <summary>
        /// When false, OnPaint skips both the panel gradient and the top-bar tab gradient; borders,
        /// shadow and gloss are still drawn.
        /// </summary>
        private bool _displayBackground = true;
        private bool _displayGloss = true;
        /// <summary>
        /// Radius of the panel outline; bottom and side title bars also use it for their filled
        /// path, while the top-bar tab uses _groupTitleCornerRadius instead.
        /// </summary>
        private int _cornerRadius = 3;
        private bool _dropShadowDiffuse = true;
        private string _groupTitle = "";
        private bool _groupTitleDisplayGloss = true;
        /// <summary>
        /// Width of the top-bar tab text part; calculateRectangles adds the indent to get the tab's
        /// right edge, and GroupTitleAutoSize replaces that sum with a measured value.
        /// </summary>
        private int _groupTitleWidth = 50;
        private int _groupTitleIndent = 5;
        private int _groupTitleDropDepth = 5;
        private int _groupTitleCornerRadius = 3;
        private bool _groupTitleDropShadowDiffuse = true;
        /// <summary>
        /// Padding is Left, Top, Right, Bottom, so the default leaves 2 px left of the title text
        /// and 2 px below it; side bars apply the four values rotated, as calculateRectangles
        /// shows.
        /// </summary>
        private Padding _groupTitlePadding = new Padding(2,0,0,2);
        private ContentAlignment _textAlign = ContentAlignment.MiddleCenter;
        /// <summary>
        /// Inset of the client area returned by DisplayRectangle; the PaddingClientArea setter
        /// keeps each side from 1 to 15.
        /// </summary>
        private Padding _paddingClient = new Padding(6,6,6,6);

        /// <summary>
        /// Translucent overlay painted over the contents while hover highlighting is on and the
        /// pointer is over the panel; the gradient is skipped in that state so the two never stack.
        /// </summary>
        private Color _panelBackgroundSelected = Color.FromArgb(102, Tools.FromHex("#E8FFFD"));
        private Color _panelLightBorder = Color.FromArgb(102, Tools.FromHex("#FFFFFF"));
        private Color _panelDarkBorder = Color.FromArgb(51, Tools.FromHex("#15428B"));
        private Color _panelDropShadow = Color.FromArgb(50, Tools.FromHex("#15428B"));
        private Color _groupTitleLightBorder = Color.FromArgb(102, Tools.FromHex("#FFFFFF"));
        private Color _groupTitleDarkBorder = Color.FromArgb(51, Tools.FromHex("#15428B"));
        private Color _groupTitleDropShadow = Color.FromArgb(75, Tools.FromHex("#15428B"));
        private Color _panelBg1 = Tools.FromHex("#C8D9ED");
        private Color _panelBg2 = Tools.FromHex("#E7F2FF");
        private Color _groupTitleBg1 = Tools.FromHex("#C8D9ED");
        private Color _groupTitleBg2 = Tools.FromHex("#E7F2FF");
        /// <summary>
        /// Six shades per button state, read by buildButtonColors when the top-bar tab or its icon
        /// strip is drawn as a button; the GroupTitleColor setters regenerate each group of six
        /// from one base color.
        /// </summary>
        private Color _buttonNormalBgOut = Tools.FromHex("#C1D5F1");
        private Color _buttonNormalBgCenter = Tools.FromHex("#CFE0F7");
        private Color _buttonNormalBorderOut = Tools.FromHex("#B9D0ED");
        private Color _buttonNormalBorderIn = Tools.FromHex("#E3EDFB");
        private Color _buttonNormalGlossyNorth = Tools.FromHex("#DEEBFE");
        private Color _buttonNormalGlossySouth = Tools.FromHex("#CBDEF6");
        private Color _buttonDisabledBgOut = Tools.FromHex("#E0E4E8");
        private Color _buttonDisabledBgCenter = Tools.FromHex("#E8EBEF");
        private Color _buttonDisabledBorderOut = Tools.FromHex("#C5D1DE");
        private Color _buttonDisabledBorderIn = Tools.FromHex("#F1F3F5");
        private Color _buttonDisabledGlossyNorth = Tools.FromHex("#F0F3F6");
        private Color _buttonDisabledGlossySouth = Tools.FromHex("#EAEDF1");
        private Color _buttonSelectedBgOut = Tools.FromHex("#FFD646");
        private Color _buttonSelectedBgCenter = Tools.FromHex("#FFEAAC");
        private Color _buttonSelectedBorderOut = Tools.FromHex("#C2A978");
        private Color _buttonSelectedBorderIn = Tools.FromHex("#FFF2C7");
        private Color _buttonSelectedGlossyNorth = Tools.FromHex("#FFFDDB");
        private Color _buttonSelectedGlossySouth = Tools.FromHex("#FFE793");
        private Color _buttonPressedBgOut = Tools.FromHex("#F88F2C");
        private Color _buttonPressedBgCenter = Tools.FromHex("#FDF1B0");
        private Color _buttonPressedBorderOut = Tools.FromHex("#8E8165");
        private Color _buttonPressedBorderIn = Tools.FromHex("#F9C65A");
        private Color _buttonPressedGlossyNorth = Tools.FromHex("#FDD5A8");
        private Color _buttonPressedGlossySouth = Tools.FromHex("#FBB062");
        private Color _buttonCheckedSelectedBgOut = Tools.FromHex("#F9AA45");
        private Color _buttonCheckedSelectedBgCenter = Tools.FromHex("#FDEA9D");
        private Color _buttonCheckedSelectedBorderOut = Tools.FromHex("#8E8165");
        private Color _buttonCheckedSelectedBorderIn = Tools.FromHex("#F9C65A");
        private Color _buttonCheckedSelectedGlossyNorth = Tools.FromHex("#F8DBB7");
        private Color _buttonCheckedSelectedGlossySouth = Tools.FromHex("#FED18E");
        private Color _buttonCheckedBgOut = Tools.FromHex("#F96601");
        private Color _buttonCheckedBgCenter = Tools.FromHex("#FDA649");
        private Color _buttonCheckedBorderOut = Tools.FromHex("#8E3010");
        private Color _buttonCheckedBorderIn = Tools.FromHex("#F98106");
        private Color _buttonCheckedGlossyNorth = Tools.FromHex("#F89772");
        private Color _buttonCheckedGlossySouth = Tools.FromHex("#FE903A");

        /// <summary>
        /// Cached geometry written only by calculateRectangles and read by OnPaint without
        /// recomputing; they stay empty until the first resize or geometry-changing setter.
        /// </summary>
        private Rectangle _panelRecContents;
        private Rectangle _panelRecDarkBorder;
        private Rectangle _panelRecLightBorder;
        private Rectangle _groupTitleRecDarkBorder;
        private Rectangle _groupTitleRecLightBorder;
        /// <summary>
        /// The dark border grown by one pixel to the right and down, so it also covers the light
        /// border and the button overlays that reach one pixel below the tab; hover changes
        /// invalidate only this area.
        /// </summary>
        private Rectangle _groupTitleRecSelectedBorder;
        private Rectangle _groupTitleRecStringArea;

        /// <summary>
        /// Right edge in pixels of the top-bar tab without its icon strip, saved so isMouseOnTitle
        /// hit-tests against the same width, autosized or not, that was drawn.
        /// </summary>
        private int _currentGroupTitleWidth;
        /// <summary>
        /// True while the pointer is over the panel or one of its children; OnMouseEnter sets it
        /// and OnMouseLeave clears it only once the cursor is outside the client rectangle.
        /// </summary>
        private bool _selected = false;
        private bool _highlight = false;
        private bool _showGroupTitleOnly = false;
        /// <summary>
        /// Panel shadow depth in pixels, 0 to 14 through its setter; 0 turns the shadow off and
        /// makes OnPaint draw the light border instead.
        /// </summary>
        private int _dropShadow = 5;
        private ShadowCorner _dropShadowCorner = ShadowCorner.SouthEast;
        private GroupTitleType _groupTitleType = GroupTitleType.TopBar;
        private bool _groupTitleContextMenuIcon = false;
        /// <summary>
        /// The tab and its icon strip keep separate states so hovering or pressing one can leave
        /// the other Normal; OnPaint chooses which area gets a button overlay from this pair.
        /// </summary>
        private ButtonState _groupTitleContextMenuIconState = ButtonState.Normal;
        private bool _groupTitleHighlight;
        private bool _groupTitleAutoSize;
        private ButtonState _groupTitleButtonState = ButtonState.Normal;
        private ShadowCorner _groupTitleDropShadowCorner;
        /// <summary>
        /// Width in pixels of the context-menu strip at the tab's right end. Half of it, 8, is also
        /// how far a top-bar title pushes the panel down, and it is the exclusive upper bound for
        /// each side of PaddingClientArea.
        /// </summary>
        private const int TOPBUBBLECONTEXTWIDTH= 16;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// For a top-bar title x and y are a fixed point under the tab computed in OnMouseUp; for
        /// the other bar types they are the cursor position in client coordinates.
        /// </summary>
        public delegate void GroupTitleClickEventHandler(object o, int x, int y);

        /// <summary>
        /// User painting into a double buffer, with a repaint on every resize, lets OnPaint redraw
        /// the whole panel each time. Transparent BackColor is allowed, and ContainerControl marks
        /// the panel as a host for children. No rectangles are computed here, so the layout exists
        /// only after the first resize or geometry setter.
        /// </summary>
        public PanelCtrl()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.ContainerControl, true);
        }

        protected override void Dispose(bool disposing)
        {
            // components is only created by InitializeComponent, so the null check covers the case
            // where that container does not exist; base.Dispose runs in every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// Raised from OnMouseUp when a left press and release both land on the tab body, and only
        /// while hover highlighting is on or a non-top bar shows the context-menu icon.
        /// </summary>
        public event GroupTitleClickEventHandler GroupTitleClick;
        /// <summary>
        /// Raised from OnMouseUp when a left press and release land on the icon strip;
        /// isMouseOnTitle reports the strip only for the top bar, so other bar types never raise
        /// this event.
        /// </summary>
        public event MouseEventHandler GroupTitleContextualMenuIconClick;

        #region public properties
        /// <summary>
        /// Color and flag setters like this one only invalidate, because OnPaint reads the fields
        /// directly; setters that change geometry call calculateRectangles first so the repaint
        /// uses the new layout.
        /// </summary>
        public bool HighlightOnHover
        {
            get { return _highlight; }
            set
            {
                _highlight = value;
                this.Invalidate();
            }
        }

        public bool DisplayBackground
        {
            get { return _displayBackground; }
            set
            {
                _displayBackground = value;
                this.Invalidate();
            }
        }

        public bool DisplayGloss
        {
            get { return _displayGloss; }
            set
            {
                _displayGloss = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// When true, OnPaint skips the whole panel body, including background, borders, shadow and
        /// gloss, and draws only the title.
        /// </summary>
        public bool ShowGroupTitleOnly
        {
            get { return _showGroupTitleOnly; }
            set
            {
                _showGroupTitleOnly = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Values outside 0 to 14 are dropped without error; an accepted value moves the panel
        /// rectangles because the shadow takes space on one corner.
        /// </summary>
        public int PanelDropShadowDepth
        {
            get { return _dropShadow; }
            set
            {
                if ((value > -1) && (value < 15))
                    _dropShadow = value;
                else
                    return;

                calculateRectangles();
                this.Invalidate();
            }
        }

        public int PanelCornerRadius
        {
            get { return _cornerRadius; }
            set
            {
                // Accepted only from 0 up to less than half the current Width, so 0 to 99 for a
                // 200 px wide control; the check runs only when assigned, and a later resize does
                // not revisit it.
                if ((value > -1) && (value < Width / 2))
                    _cornerRadius = value;
                else
                    return;

                calculateRectangles();
                this.Invalidate();
            }
        }

        public Color PanelDropShadow
        {
            get { return _panelDropShadow; }
            set
            {
                _panelDropShadow = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The flag is handed to the panel shadow drawing in OnPaint.
        /// </summary>
        public bool PanelDropShadowDiffuseEdge
        {
            get { return _dropShadowDiffuse; }
            set
            {
                _dropShadowDiffuse = value;
                calculateRectangles();
                this.Invalidate();
            }
        }

        /// <summary>
        /// calculateRectangles lays the panel out for SouthEast and NorthWest; for any other value
        /// it leaves the panel rectangles as they were.
        /// </summary>
        public ShadowCorner PanelDropShadowCorner
        {
            get { return _dropShadowCorner; }
            set
            {
                _dropShadowCorner = value;
                calculateRectangles();
                this.Invalidate();
            }
        }

        public Padding PaddingClientArea
        {
            get { return _paddingClient; }
            set
            {
                // Every side must be from 1 to 15; if any one side fails, the whole value is
                // ignored, so a padding of zero on any side is rejected.
                if (value.Left > 0 && value.Left < TOPBUBBLECONTEXTWIDTH
                    && value.Right > 0 && value.Right < TOPBUBBLECONTEXTWIDTH
                    && value.Top > 0 && value.Top < TOPBUBBLECONTEXTWIDTH
                    && value.Bottom > 0 && value.Bottom < TOPBUBBLECONTEXTWIDTH)
                    _paddingClient = value;
                else
                    return;

                calculateRectangles();
                this.Invalidate();
            }
        }

        public Color PanelBgColor1
        {
            get { return _panelBg1; }
            set
            {
                _panelBg1 = value;
                this.Invalidate();
            }
        }

        public Color PanelBgColor2
        {
            get { return _panelBg2; }
            set
            {
                _panelBg2 = value;
                this.Invalidate();
            }
        }

        public ContentAlignment GroupTitleTextAlignment
        {
            get { return _textAlign; }
            set
            {
                _textAlign = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Switching type rebuilds the rectangles because each type places the title differently;
        /// DisplayRectangle reserves a strip only for TopBar and BottomBar.
        /// </summary>
        public GroupTitleType GroupTitleDisplayType
        {
            get { return _groupTitleType; }
            set
            {
                _groupTitleType = value;
                calculateRectangles();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Turning the icon on widens the top-bar tab by TOPBUBBLECONTEXTWIDTH on the right, which
        /// is why the geometry is recomputed.
        /// </summary>
        public bool GroupTitleContextMenuIcon
        {
            get { return _groupTitleContextMenuIcon; }
            set
            {
                _groupTitleContextMenuIcon = value;
                calculateRectangles();
                this.Invalidate();
            }
        }

        /// <summary>
        /// No range check; these values feed the tab height in calculateRectangles, the hit test in
        /// isMouseOnTitle and the click point in OnMouseUp.
        /// </summary>
        public Padding GroupTitlePadding
        {
            get { return _groupTitlePadding; }
            set
            {
                _groupTitlePadding = value;
                calculateRectangles();
                this.Invalidate();
            }
        }

        /// <summary>
        /// When true, calculateRectangles measures the title text on every recalculation and
        /// ignores GroupTitleWidth for the tab's right edge.
        /// </summary>
        public bool GroupTitleAutoSize
        {
            get { return _groupTitleAutoSize; }
            set
            {
                _groupTitleAutoSize = value;
                calculateRectangles();
                this.Invalidate();
            }
        }

        public bool GroupTitleHighlightOnHover
        {
            get { return _groupTitleHighlight; }
            set
            {
                _groupTitleHighlight = value;
                // Resetting the state drops any leftover hover or press look, because OnPaint
                // draws the tab as a button only while highlighting is on and the state is not
                // Normal.
                _groupTitleButtonState = ButtonState.Normal;
                this.Invalidate();
            }
        }

        public bool GroupTitleDisplayGloss
        {
            get { return _groupTitleDisplayGloss; }
            set
            {
                _groupTitleDisplayGloss = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// OnPaint and the mouse handlers compare the title with an empty string, so an empty title
        /// turns the whole title off. Changing the text recomputes geometry because an empty title
        /// removes the panel's 8 px top offset and an autosized tab depends on the measured text.
        /// </summary>
        public string GroupTitle
        {
            get { return _groupTitle; }
            set
            {
                _groupTitle = value;
                calculateRectangles();
                this.Invalidate();
            }
        }

        public int GroupTitleWidth
        {
            get { return _groupTitleWidth; }
            set
            {
                // Accepted only above 10 and below Width minus the indent; with Width 200 and
                // indent 5 that is 11 to 194, and other values are dropped silently.
                if ((value > 10) && (value < Width - GroupTitleIndent))
                {
                    _groupTitleWidth = value;
                    calculateRectangles();
                    Invalidate();
                }                
            }
        }

        public int GroupTitleIndent
        {
            get { return _groupTitleIndent; }
            set
            {
                // Accepted from 0 up to less than Width minus GroupTitleWidth; with Width 200 and
                // title width 50 that is 0 to 149.
                if ((value > -1) && (value < Width - GroupTitleWidth))
                {
                    _groupTitleIndent = value;
                    calculateRectangles();
                    Invalidate();
                }
            }
        }

        public int GroupTitleCornerRadius
        {
            get { return _groupTitleCornerRadius; }
            set
            {
                // Same rule as the panel radius: 0 up to less than half the Width at the time of
                // assignment.
                if ((value > -1) && (value < Width / 2))
                    _groupTitleCornerRadius = value;
                else
                    return;

                calculateRectangles();
                this.Invalidate();
            }
        }

        public bool GroupTitlePanelDropShadowDiffuseEdge
        {
            get { return _groupTitleDropShadowDiffuse; }
            set
            {
                _groupTitleDropShadowDiffuse = value;
                calculateRectangles();
                this.Invalidate();
            }
        }

        public ShadowCorner GroupTitlePanelDropShadowCorner
        {
            get { return _groupTitleDropShadowCorner; }
            set
            {
                _groupTitleDropShadowCorner = value;
                calculateRectangles();
                this.Invalidate();
            }
        }
        public int GroupTitleDropShadowDepth
        {
            get { return _groupTitleDropDepth; }
            set
            {
                // Same 0 to 14 range as the panel shadow; with a NorthWest title shadow the depth
                // also pushes the tab and the panel down in calculateRectangles.
                if ((value > -1) && (value < 15))
                    _groupTitleDropDepth = value;
                else
                    return;

                calculateRectangles();
                this.Invalidate();
            }
        }

        public Color GroupTitleBgColor1
        {
            get { return _groupTitleBg1; }
            set
            {
                _groupTitleBg1 = value;
                this.Invalidate();
            }
        }

        public Color GroupTitleBgColor2
        {
            get { return _groupTitleBg2; }
            set
            {
                _groupTitleBg2 = value;
                this.Invalidate();
            }
        }

        public Color GroupTitleDropShadow
        {
            get { return _groupTitleDropShadow; }
            set
            {
                _groupTitleDropShadow = value;
                this.Invalidate();
            }
        }

        public Color GroupTitleColorNormal
        {
            get { return _buttonNormalBgOut; }
            set
            {
                // All six normal-state shades come from one base color through HSLColor offsets;
                // the getter returns only the BgOut shade, which is built with all-zero offsets.
                // The setters for the other states repeat this pattern with their own offsets.
                _buttonNormalBgCenter = HSLColor.ColorFromHSLModification(value, 2f, 00, 25);
                _buttonNormalBgOut = HSLColor.ColorFromHSLModification(value, 00, 00, 00);
                _buttonNormalBorderOut = HSLColor.ColorFromHSLModification(value, 00, 00, -10);
                _buttonNormalBorderIn = HSLColor.ColorFromHSLModification(value, 2f, 00, 30);
                _buttonNormalGlossyNorth = HSLColor.ColorFromHSLModification(value, 00, 00, 27);
                _buttonNormalGlossySouth = HSLColor.ColorFromHSLModification(value, 00, 00, 00);
                this.Invalidate();
            }
        }

        public Color GroupTitleColorDisabled
        {
            get { return _buttonDisabledBgOut; }
            set
            {
                _buttonDisabledBgCenter = HSLColor.ColorFromHSLModification(value, 2f, 00, 25);
                _buttonDisabledBgOut = HSLColor.ColorFromHSLModification(value, 00, 00, 00);
                _buttonDisabledBorderOut = HSLColor.ColorFromHSLModification(value, 00, 00, -10);
                _buttonDisabledBorderIn = HSLColor.ColorFromHSLModification(value, 2f, 00, 30);
                _buttonDisabledGlossyNorth = HSLColor.ColorFromHSLModification(value, 00, 00, 27);
                _buttonDisabledGlossySouth = HSLColor.ColorFromHSLModification(value, 00, 00, 00);
                this.Invalidate();
            }
        }

        public Color GroupTitleColorSelected
        {
            get { return _buttonSelectedBgOut; }
            set
            {
                _buttonSelectedBgCenter = HSLColor.ColorFromHSLModification(value, 5f, 00, 45);
                _buttonSelectedBgOut = HSLColor.ColorFromHSLModification(value, 00, 00, 00);
                _buttonSelectedBorderOut = HSLColor.ColorFromHSLModification(value, 00, -50, -75);
                _buttonSelectedBorderIn = HSLColor.ColorFromHSLModification(value, 2f, 00, 30);
                _buttonSelectedGlossyNorth = HSLColor.ColorFromHSLModification(value, 00, 00, 75);
                _buttonSelectedGlossySouth = HSLColor.ColorFromHSLModification(value, 00, 00, 15);
                this.Invalidate();
            }
        }

        public Color GroupTitleColorPressed
        {
            get { return _buttonPressedBgOut; }
            set
            {
                _buttonPressedBgCenter = HSLColor.ColorFromHSLModification(value, 5f, 00, 45);
                _buttonPressedBgOut = HSLColor.ColorFromHSLModification(value, 00, 00, 00);
                _buttonPressedBorderOut = HSLColor.ColorFromHSLModification(value, 00, 00, -50);
                _buttonPressedBorderIn = HSLColor.ColorFromHSLModification(value, 2f, 00, 30);
                _buttonPressedGlossyNorth = HSLColor.ColorFromHSLModification(value, 00, 00, 75);
                _buttonPressedGlossySouth = HSLColor.ColorFromHSLModification(value, 00, 00, 15);
                this.Invalidate();
            }
        }

        public Color GroupTitleColorCheckedSelected
        {
            get { return _buttonCheckedSelectedBgOut; }
            set
            {
                _buttonCheckedSelectedBgCenter = HSLColor.ColorFromHSLModification(value, 5f, 00, 45);
                _buttonCheckedSelectedBgOut = HSLColor.ColorFromHSLModification(value, 00, 00, 00);
                _buttonCheckedSelectedBorderOut = HSLColor.ColorFromHSLModification(value, 00, 00, -50);
                _buttonCheckedSelectedBorderIn = HSLColor.ColorFromHSLModification(value, 2f, 00, 30);
                _buttonCheckedSelectedGlossyNorth = HSLColor.ColorFromHSLModification(value, 00, 00, 75);
                _buttonCheckedSelectedGlossySouth = HSLColor.ColorFromHSLModification(value, 00, 00, 15);
                this.Invalidate();
            }
        }
        public Color GroupTitleColorChecked
        {
            get { return _buttonCheckedBgOut; }
            set
            {
                _buttonCheckedBgCenter = HSLColor.ColorFromHSLModification(value, 5f, 00, 45);
                _buttonCheckedBgOut = HSLColor.ColorFromHSLModification(value, 00, 00, 00);
                _buttonCheckedBorderOut = HSLColor.ColorFromHSLModification(value, 00, 00, -50);
                _buttonCheckedBorderIn = HSLColor.ColorFromHSLModification(value, 2f, 00, 30);
                _buttonCheckedGlossyNorth = HSLColor.ColorFromHSLModification(value, 00, 00, 75);
                _buttonCheckedGlossySouth = HSLColor.ColorFromHSLModification(value, 00, 00, 15);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Reserves a 14 px strip for a top or bottom title so child layout keeps clear of it; side
        /// bars reserve nothing. For 200 by 100 with padding 6 on all sides and a top-bar title,
        /// the rectangle runs from (6, 20) to (194, 94).
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                if ((GroupTitle != "") && (GroupTitleDisplayType == GroupTitleType.TopBar))
                {
                    return Rectangle.FromLTRB(_paddingClient.Left, _paddingClient.Top + 14,
                        Width - _paddingClient.Right, Height - _paddingClient.Bottom);
                }
                else if ((GroupTitle != "") && (GroupTitleDisplayType == GroupTitleType.BottomBar))
                {
                    return Rectangle.FromLTRB(_paddingClient.Left, _paddingClient.Top,
                        Width - _paddingClient.Right, Height - _paddingClient.Bottom - 14);
                }

                return Rectangle.FromLTRB(_paddingClient.Left, _paddingClient.Top,
                    Width - _paddingClient.Right, Height - _paddingClient.Bottom);
            }
        }

        #endregion

        /// <summary>
        /// Background painting stays with the base class, so BackColor, including a transparent
        /// one, shows outside the rounded shapes drawn in OnPaint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        /// <summary>
        /// Paints back to front: panel gradient or highlight overlay, dark border, light border or
        /// shadow, gloss, then the title for the chosen bar type. It only reads cached rectangles
        /// and state fields, so calculateRectangles must have run since the last geometry change.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (e.ClipRectangle.IsEmpty)
                return;

            if (!_showGroupTitleOnly)
            {
                if (_displayBackground)
                {
                    // The gradient runs from a quarter of the way down the contents to a tenth
                    // above their bottom; for contents with top 9 and height 84 that is y 30 to y
                    // 85.
                    if ((!_selected || !_highlight))
                    {
                        Render.DrawLinearGradient(e.Graphics, _panelRecContents,
                            new Point(0, _panelRecContents.Top + (int)(_panelRecContents.Height * 0.25)),
                            new Point(0, _panelRecContents.Bottom - (int)(_panelRecContents.Height * 0.1)),
                            _panelBg1, _panelBg2, _cornerRadius);
                    }
                }
                //draw the dark around the item border
                Render.DrawPanel(e.Graphics, _panelRecDarkBorder, _panelDarkBorder, false, _cornerRadius);

                //if we are drawing a drop shadow then why draw the light border 
                //because it will clash with the drop shadow
                if (_dropShadow == 0)
                    Render.DrawPanel(e.Graphics, _panelRecLightBorder, _panelLightBorder, false, _cornerRadius);

                // The hovered highlight replaces the gradient skipped above, filled with the
                // panel's corner radius.
                if ((_highlight) && (_selected))
                {
                    Render.DrawPanel(e.Graphics, _panelRecContents, _panelBackgroundSelected, true,
                        _cornerRadius);
                }

                if (_dropShadow > 0)
                {
                    // The shadow is drawn from the dark border rectangle, which
                    // calculateRectangles already shrank on the shadow corner to leave room for
                    // it.
                    Render.DrawPanelDropShadow(e.Graphics, _panelRecDarkBorder, _panelDropShadow,
                        _dropShadowCorner, _dropShadow, _cornerRadius, _dropShadowDiffuse);
                }

                if (_displayGloss)
                {
                    // Gloss covers the top quarter factor of the contents and is drawn last so it
                    // sits over the borders and shadow.
                    Render.DrawGlossOnPanel(e.Graphics, _panelRecContents, 0.25, _cornerRadius);
                }
            }

            if (GroupTitle != "")
            {
                if (GroupTitleDisplayType == GroupTitleType.TopBar)
                {
                    // The tab gradient is painted only when the tab meets the invalid area, which
                    // saves work on partial repaints elsewhere; the outline and everything after
                    // it are drawn regardless.
                    if ((_displayBackground) && (_groupTitleRecDarkBorder.IntersectsWith(e.ClipRectangle)))
                    {
                        Render.DrawLinearGradient(e.Graphics, _groupTitleRecDarkBorder,
                        new Point(0, _groupTitleRecDarkBorder.Top),
                        new Point(0, _groupTitleRecDarkBorder.Bottom), _groupTitleBg1, _groupTitleBg2);
                    }
                    //draw the dark around the item border
                    Render.DrawPanel(e.Graphics, _groupTitleRecDarkBorder, _groupTitleDarkBorder, false, _groupTitleCornerRadius);
                    //if we are drawing a drop shadow and we are highlight on hover then the light border will clash 
                    //with drop shadow
                    if ((_groupTitleDropDepth == 0) && (!GroupTitleHighlightOnHover))
                    {
                        Render.DrawPanel(e.Graphics, _groupTitleRecLightBorder, _groupTitleLightBorder, false, _groupTitleCornerRadius);
                    }

                    // Only one button overlay is drawn. The whole tab gets it when highlighting is
                    // on and there is no icon. With an icon, the text part gets it while the tab
                    // is hot, or else the icon strip while the strip is hot. Each overlay extends
                    // one pixel below the dark border.
                    if ((_groupTitleHighlight) && (!_groupTitleContextMenuIcon) && (_groupTitleButtonState != ButtonState.Normal))
                    {
                        Rectangle rec = Rectangle.FromLTRB(_groupTitleRecDarkBorder.Left, _groupTitleRecDarkBorder.Top,
                            _groupTitleRecDarkBorder.Right, _groupTitleRecDarkBorder.Bottom + 1);
                        Render.DrawButton(e.Graphics, rec, buildButtonColors(_groupTitleButtonState), Corners.All, _groupTitleCornerRadius);
                    }
                    else if ((_groupTitleContextMenuIcon) && (_groupTitleButtonState != ButtonState.Normal))
                    {
                        // The right edge stops one pixel past the start of the icon strip so the
                        // overlay meets the separator; only the West corners are rounded, leaving
                        // the strip side square.
                        Rectangle rec = Rectangle.FromLTRB(_groupTitleRecDarkBorder.Left, _groupTitleRecDarkBorder.Top,
                            _groupTitleRecDarkBorder.Right - TOPBUBBLECONTEXTWIDTH + 1, _groupTitleRecDarkBorder.Bottom + 1);
                        Render.DrawButton(e.Graphics, rec, buildButtonColors(_groupTitleButtonState), Corners.West,
                            _groupTitleCornerRadius);
                    }
                    else if (_groupTitleContextMenuIconState != ButtonState.Normal)
                    {
                        // The strip overlay covers the last TOPBUBBLECONTEXTWIDTH pixels of the
                        // tab, rounded on its East corners only.
                        Rectangle rec = Rectangle.FromLTRB(_groupTitleRecDarkBorder.Right - TOPBUBBLECONTEXTWIDTH, _groupTitleRecDarkBorder.Top,
                            _groupTitleRecDarkBorder.Right, _groupTitleRecDarkBorder.Bottom + 1);

                        Render.DrawButton(e.Graphics, rec, buildButtonColors(_groupTitleContextMenuIconState),
                            Corners.East, _groupTitleCornerRadius);
                    }

                    // Separator at the start of the icon strip: a dark line always, with a light
                    // line one pixel left while the tab is Normal and one pixel right while the
                    // icon is hot.
                    if (GroupTitleContextMenuIcon)
                    {
                        if (_groupTitleButtonState == ButtonState.Normal)
                        {
                            Render.DrawLine(e.Graphics, new PointF(_groupTitleRecDarkBorder.Right - TOPBUBBLECONTEXTWIDTH - 1, _groupTitleRecStringArea.Top),
                                new PointF(_groupTitleRecDarkBorder.Right - TOPBUBBLECONTEXTWIDTH - 1, _groupTitleRecStringArea.Bottom - 2.5F),
                                _groupTitleLightBorder);
                        }

                        Render.DrawLine(e.Graphics, new PointF(_groupTitleRecDarkBorder.Right - TOPBUBBLECONTEXTWIDTH, _groupTitleRecStringArea.Top),
                            new PointF(_groupTitleRecDarkBorder.Right - TOPBUBBLECONTEXTWIDTH, _groupTitleRecStringArea.Bottom - 2.5F),
                            _groupTitleDarkBorder);

                        if (_groupTitleContextMenuIconState != ButtonState.Normal)
                        {
                            Render.DrawLine(e.Graphics, new PointF(_groupTitleRecDarkBorder.Right - TOPBUBBLECONTEXTWIDTH + 1, _groupTitleRecStringArea.Top),
                                new PointF(_groupTitleRecDarkBorder.Right - TOPBUBBLECONTEXTWIDTH + 1, _groupTitleRecStringArea.Bottom - 2.5F),
                                _groupTitleLightBorder);
                        }

                        // Quarter arc from 90 to 180 degrees in a 3 by 3 box at the foot of the
                        // separator, rounding the line's lower end.
                        using (Pen pen = new Pen(_groupTitleDarkBorder))
                            e.Graphics.DrawArc(pen, Rectangle.FromLTRB(_groupTitleRecDarkBorder.Right - TOPBUBBLECONTEXTWIDTH, _groupTitleRecStringArea.Bottom - 3,
                                _groupTitleRecDarkBorder.Right - TOPBUBBLECONTEXTWIDTH + 3, _groupTitleRecStringArea.Bottom), 90, 90);
                    }

                    // The tab shadow is drawn after the overlays and separators, and before the
                    // text.
                    if (_groupTitleDropDepth > 0)
                    {
                        Render.DrawPanelDropShadow(e.Graphics, _groupTitleRecDarkBorder, _groupTitleDropShadow,
                        _groupTitleDropShadowCorner, _groupTitleDropDepth, _groupTitleCornerRadius, _groupTitleDropShadowDiffuse);
                    }

                    // A pressed tab draws its text one pixel lower to look pushed in.
                    if (_groupTitleButtonState == ButtonState.Pressed)
                    {
                        Rectangle rec = Rectangle.FromLTRB(_groupTitleRecStringArea.Left, _groupTitleRecStringArea.Top + 1,
                            _groupTitleRecStringArea.Right, _groupTitleRecStringArea.Bottom + 1);
                        Render.DrawString(e.Graphics, rec, GroupTitle, ForeColor, Font, _textAlign);
                    }
                    else
                    {
                        Render.DrawString(e.Graphics, _groupTitleRecStringArea, GroupTitle, ForeColor, Font, _textAlign);
                    }

                    if (GroupTitleContextMenuIcon)
                    {
                        // A pressed icon is drawn at Bottom minus 12 instead of minus 13, one
                        // pixel lower, matching the text shift.
                        if (_groupTitleContextMenuIconState == ButtonState.Pressed)
                        {
                            Render.DrawContextMenuIcon(e.Graphics, new Point(_groupTitleRecDarkBorder.Right - TOPBUBBLECONTEXTWIDTH + 5,
                                _groupTitleRecStringArea.Bottom - 12), ForeColor, false);
                        }
                        else
                        {
                            Render.DrawContextMenuIcon(e.Graphics, new Point(_groupTitleRecDarkBorder.Right - TOPBUBBLECONTEXTWIDTH + 5,
                                _groupTitleRecStringArea.Bottom - 13), ForeColor, false);
                        }
                    }

                    if (_groupTitleDisplayGloss)
                    {
                        // Gloss spans the whole dark border, so it also covers the icon strip.
                        Render.DrawGlossOnPanel(e.Graphics, _groupTitleRecDarkBorder, 0.25, _groupTitleCornerRadius);
                    }
                }
                else if (GroupTitleDisplayType == GroupTitleType.BottomBar)
                {
                    // Bottom and side bars are filled with the panel's corner radius, rounding
                    // only their outer corners so the bar meets the panel outline. The clip test
                    // uses the text area rather than the whole bar. While the pointer is over the
                    // panel and title highlight is on, alpha 125 lightens the fill.
                    if (_groupTitleRecStringArea.IntersectsWith(e.ClipRectangle))
                    {
                        using (GraphicsPath path = Tools.RoundRectangle(_groupTitleRecDarkBorder, _cornerRadius, Corners.South))
                        {
                            if ((_selected && _groupTitleHighlight))
                                Render.DrawPanel(e.Graphics, path, Color.FromArgb(125, _groupTitleBg1), true);
                            else
                                Render.DrawPanel(e.Graphics, path, _groupTitleBg1, true);
                        }
                    }

                    if (GroupTitleContextMenuIcon)
                    {
                        // Selected draws the icon in the pressed outer color and Pressed draws it
                        // in the selected center color; any other state uses ForeColor.
                        if (_groupTitleContextMenuIconState == ButtonState.Selected)
                        {
                            Render.DrawContextMenuIcon(e.Graphics, new Point(_groupTitleRecDarkBorder.Right - 8,
                                _groupTitleRecDarkBorder.Bottom - 10), _buttonPressedBgOut, true);
                        }
                        else if (_groupTitleContextMenuIconState == ButtonState.Pressed)
                        {
                            Render.DrawContextMenuIcon(e.Graphics, new Point(_groupTitleRecDarkBorder.Right - 8,
                                _groupTitleRecDarkBorder.Bottom - 10), _buttonSelectedBgCenter, true);
                        }
                        else
                        {
                            Render.DrawContextMenuIcon(e.Graphics, new Point(_groupTitleRecDarkBorder.Right - 8,
                                _groupTitleRecDarkBorder.Bottom - 10), ForeColor, true);
                        }
                    }
                    // Bottom-bar text is drawn without rotation and with no press offset.
                    Render.DrawString(e.Graphics, _groupTitleRecStringArea, GroupTitle, ForeColor, Font, _textAlign);
                }
                else if (GroupTitleDisplayType == GroupTitleType.SideBarLeft)
                {
                    if (_groupTitleRecStringArea.IntersectsWith(e.ClipRectangle))
                    {
                        using (GraphicsPath path = Tools.RoundRectangle(_groupTitleRecDarkBorder, _cornerRadius, Corners.West))
                        {
                            if (_selected && _groupTitleHighlight)
                                Render.DrawPanel(e.Graphics, path, Color.FromArgb(125, _groupTitleBg1), true);
                            else
                                Render.DrawPanel(e.Graphics, path, _groupTitleBg1, true);
                        }
                    }

                    // The icon sits 5 px inside the left edge of the bar, 10 px above its bottom;
                    // the colors follow the same state rules as the bottom bar.
                    if (GroupTitleContextMenuIcon)
                    {
                        if (_groupTitleContextMenuIconState == ButtonState.Selected)
                        {
                            Render.DrawContextMenuIcon(e.Graphics, new Point(_groupTitleRecDarkBorder.Left + 5,
                                _groupTitleRecDarkBorder.Bottom - 10), _buttonPressedBgOut, true);
                        }
                        else if (_groupTitleContextMenuIconState == ButtonState.Pressed)
                        {
                            Render.DrawContextMenuIcon(e.Graphics, new Point(_groupTitleRecDarkBorder.Left + 5,
                                _groupTitleRecDarkBorder.Bottom - 10), _buttonSelectedBgCenter, true);
                        }
                        else
                        {
                            Render.DrawContextMenuIcon(e.Graphics, new Point(_groupTitleRecDarkBorder.Left + 5,
                                _groupTitleRecDarkBorder.Bottom - 10), ForeColor, true);
                        }
                    }
                    // Left-bar text is drawn rotated 270 degrees to run along the 14 px column.
                    Render.DrawString(e.Graphics, _groupTitleRecStringArea, GroupTitle, ForeColor, Font, _textAlign, RotateFlipType.Rotate270FlipNone);
                }
                else if (GroupTitleDisplayType == GroupTitleType.SideBarRight)
                {
                    if (_groupTitleRecStringArea.IntersectsWith(e.ClipRectangle))
                    {
                        using (GraphicsPath path = Tools.RoundRectangle(_groupTitleRecDarkBorder, _cornerRadius, Corners.East))
                        {
                            if (_selected && _groupTitleHighlight)
                                Render.DrawPanel(e.Graphics, path, Color.FromArgb(125, _groupTitleBg1), true);
                            else
                                Render.DrawPanel(e.Graphics, path, _groupTitleBg1, true);
                        }
                    }

                    // The icon is placed 9 px in from the bar's right edge; the state colors match
                    // the other bars.
                    if (GroupTitleContextMenuIcon)
                    {
                        if (_groupTitleContextMenuIconState == ButtonState.Selected)
                        {
                            Render.DrawContextMenuIcon(e.Graphics, new Point(_groupTitleRecDarkBorder.Right - 9,
                                _groupTitleRecDarkBorder.Bottom - 10), _buttonPressedBgOut, true);
                        }
                        else if (_groupTitleContextMenuIconState == ButtonState.Pressed)
                        {
                            Render.DrawContextMenuIcon(e.Graphics, new Point(_groupTitleRecDarkBorder.Right- 9,
                                _groupTitleRecDarkBorder.Bottom - 10), _buttonSelectedBgCenter, true);
                        }
                        else
                        {
                            Render.DrawContextMenuIcon(e.Graphics, new Point(_groupTitleRecDarkBorder.Right - 9,
                                _groupTitleRecDarkBorder.Bottom - 10), ForeColor, true);
                        }
                    }
                    // Right-bar text is rotated 90 degrees, the opposite turn to the left bar.
                    Render.DrawString(e.Graphics, _groupTitleRecStringArea, GroupTitle, ForeColor, Font,
                        _textAlign, RotateFlipType.Rotate90FlipNone);
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Geometry is recomputed before the base call, so Resize handlers and the repaint
            // queued by ResizeRedraw see the new rectangles.
            calculateRectangles();
            base.OnResize(e);
        }

        /// <summary>
        /// Only left presses on a titled panel are handled; the base handler, and so the MouseDown
        /// event, runs only when there is no title or another button is used.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if ((GroupTitle != "") && (e.Button == MouseButtons.Left))
            {
                int mouse = isMouseOnTitle(e.Location);

                if (mouse == 1)
                {
                    // A press on the tab body counts only when hover highlighting is on or a
                    // non-top bar shows the icon. In the latter case the icon state is pressed
                    // too, because those bars draw their icon from that state.
                    if ((GroupTitleHighlightOnHover) || ((GroupTitleContextMenuIcon) && (GroupTitleDisplayType != GroupTitleType.TopBar)))
                    {
                        if ((GroupTitleContextMenuIcon) && (GroupTitleDisplayType != GroupTitleType.TopBar))
                            _groupTitleContextMenuIconState = ButtonState.Pressed;

                        _groupTitleButtonState = ButtonState.Pressed;
                        this.Invalidate();
                        return;
                    }
                }
                else if ((mouse == 2) && (GroupTitleContextMenuIcon))
                {
                    // A press on the icon strip leaves the tab Normal so only the strip shows
                    // pressed.
                    _groupTitleButtonState = ButtonState.Normal;
                    _groupTitleContextMenuIconState = ButtonState.Pressed;
                    this.Invalidate();
                    return;
                }
            }
            else
            {
                base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// A click completes only if the press state set by OnMouseDown or OnMouseMove is still in
        /// place and the left button is released over the same area. Afterwards the area under the
        /// pointer shows its hover look and everything else goes Normal. The base handler always
        /// runs last.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            int mouse = isMouseOnTitle(e.Location);

            //1st check to see if they've clicked on the title area of a panal panel,
            //then check to see what they did
            if ((mouse == 1) &&
                ((GroupTitleHighlightOnHover) || ((GroupTitleContextMenuIcon) && (GroupTitleDisplayType != GroupTitleType.TopBar))))
            {
                if ((_groupTitleButtonState == ButtonState.Pressed) &&
                (e.Button == MouseButtons.Left))
                {
                    if (GroupTitleDisplayType == GroupTitleType.TopBar)
                    {
                        // The top bar reports a fixed point rather than the cursor: x is the
                        // indent plus one, and y is 15 plus any NorthWest shadow allowance plus
                        // the vertical padding. With defaults (indent 5, padding top 0 and bottom
                        // 2, no NorthWest shadow) that is (6, 17), the bottom edge of the hit-test
                        // rectangle.
                        int y = 15;
                        if (_groupTitleDropShadowCorner == ShadowCorner.NorthWest)
                        {
                            y += _groupTitleDropDepth;
                            if ((!_groupTitleDropShadowDiffuse) && (_groupTitleDropDepth > 0))
                                y += 2;
                        }
                        y += _groupTitlePadding.Top;
                        y += _groupTitlePadding.Bottom;

                        if (GroupTitleClick != null)
                            GroupTitleClick(this, GroupTitleIndent + 1, y);
                    }
                    else
                    {
                        // Other bar types pass the cursor position from the release.
                        if (GroupTitleClick != null)
                            GroupTitleClick(this, e.X, e.Y);
                    }
                }

                // Both states become Selected because the pointer is still over the title after
                // release, which OnPaint shows as hover.
                _groupTitleContextMenuIconState = ButtonState.Selected;
                _groupTitleButtonState = ButtonState.Selected;
                this.Invalidate();
            }
            else if ((mouse == 2) && (GroupTitleContextMenuIcon))
            {
                if (_groupTitleContextMenuIconState == ButtonState.Pressed &&
                    e.Button == MouseButtons.Left)
                {
                    if (GroupTitleDisplayType == GroupTitleType.TopBar)
                    {
                        // Same fixed point as for GroupTitleClick, wrapped in new MouseEventArgs
                        // that keep the button, click count and wheel delta of the release.
                        int y = 15;
                        if (_groupTitleDropShadowCorner == ShadowCorner.NorthWest)
                        {
                            y += _groupTitleDropDepth;
                            if ((!_groupTitleDropShadowDiffuse) && (_groupTitleDropDepth > 0))
                                y += 2;
                        }
                        y += _groupTitlePadding.Top;
                        y += _groupTitlePadding.Bottom;

                        if (GroupTitleContextualMenuIconClick != null)
                            GroupTitleContextualMenuIconClick(this, new MouseEventArgs(e.Button, e.Clicks,
                                GroupTitleIndent + 1, y, e.Delta));
                    }
                    else
                    {
                        // Other bar types forward the original event arguments unchanged.
                        if (GroupTitleContextualMenuIconClick != null)
                            GroupTitleContextualMenuIconClick(this, e);
                    }
                }

                // The strip stays hovered and the tab returns to Normal, since the pointer is over
                // the strip.
                _groupTitleContextMenuIconState = ButtonState.Selected;
                _groupTitleButtonState = ButtonState.Normal;
                this.Invalidate();
            }
            else
            {
                // A release anywhere else clears both states, which also cancels a press that was
                // dragged off its target.
                _groupTitleContextMenuIconState = ButtonState.Normal;
                _groupTitleButtonState = ButtonState.Normal;
                this.Invalidate();
            }

            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // For the top bar, holding the left button while entering the tab or strip shows it
            // pressed, so dragging back onto a target restores the press that OnMouseUp needs;
            // without a button it shows the hover state. Each branch changes state only when it
            // differs, so repeated moves do not repaint.
            if ((GroupTitle != "") && (GroupTitleDisplayType == GroupTitleType.TopBar))
            {
                int mouse = isMouseOnTitle(e.Location);

                if (e.Button == MouseButtons.Left)
                {
                    if ((mouse == 1) && (GroupTitleHighlightOnHover))
                    {
                        _groupTitleContextMenuIconState = ButtonState.Normal;
                        if (_groupTitleButtonState != ButtonState.Pressed)
                        {
                            _groupTitleButtonState = ButtonState.Pressed;
                            // Only the tab area is invalidated for a state change on the tab or
                            // strip, while clearing a state below repaints the whole control.
                            Invalidate(_groupTitleRecSelectedBorder);
                        }
                    }
                    else if ((mouse == 2) && (GroupTitleContextMenuIcon))
                    {
                        _groupTitleButtonState = ButtonState.Normal;
                        if (_groupTitleContextMenuIconState != ButtonState.Pressed)
                        {
                            _groupTitleContextMenuIconState = ButtonState.Pressed;
                            Invalidate(_groupTitleRecSelectedBorder);
                        }
                    }
                    else
                    {
                        if (_groupTitleButtonState != ButtonState.Normal)
                        {
                            _groupTitleButtonState = ButtonState.Normal;
                            this.Invalidate();
                        }

                        if (_groupTitleContextMenuIconState != ButtonState.Normal)
                        {
                            _groupTitleContextMenuIconState = ButtonState.Normal;
                            this.Invalidate();
                        }
                    }
                }
                else
                {
                    if ((mouse == 1) && (GroupTitleHighlightOnHover))
                    {
                        _groupTitleContextMenuIconState = ButtonState.Normal;
                        if (_groupTitleButtonState != ButtonState.Selected)
                        {
                            _groupTitleButtonState = ButtonState.Selected;
                            Invalidate(_groupTitleRecSelectedBorder);
                        }
                    }
                    else if ((mouse == 2) && (GroupTitleContextMenuIcon))
                    {
                        _groupTitleButtonState = ButtonState.Normal;
                        if (_groupTitleContextMenuIconState != ButtonState.Selected)
                        {
                            _groupTitleContextMenuIconState = ButtonState.Selected;
                            Invalidate(_groupTitleRecSelectedBorder);
                        }
                    }
                    else
                    {
                        if (_groupTitleButtonState != ButtonState.Normal)
                        {
                            _groupTitleButtonState = ButtonState.Normal;
                            this.Invalidate();
                        }

                        if (_groupTitleContextMenuIconState != ButtonState.Normal)
                        {
                            _groupTitleContextMenuIconState = ButtonState.Normal;
                            this.Invalidate();
                        }
                    }
                }
            }
            else if ((GroupTitle != "") && (GroupTitleDisplayType != GroupTitleType.TopBar) && (GroupTitleContextMenuIcon))
            {
                // Other bar types with an icon track only the icon state and treat the whole bar
                // as the icon area; the left or right button held shows it pressed.
                int mouse = isMouseOnTitle(e.Location);

                if (mouse == 1)
                {
                    if ((e.Button == MouseButtons.Left) || (e.Button == MouseButtons.Right))
                    {
                        if (_groupTitleContextMenuIconState != ButtonState.Pressed)
                        {
                            _groupTitleContextMenuIconState = ButtonState.Pressed;
                            this.Invalidate();
                        }
                    }
                    else
                    {
                        if (_groupTitleContextMenuIconState != ButtonState.Selected)
                        {
                            _groupTitleContextMenuIconState = ButtonState.Selected;
                            this.Invalidate();
                        }
                    }
                }
                else
                {
                    if (_groupTitleContextMenuIconState != ButtonState.Normal)
                    {
                        _groupTitleContextMenuIconState = ButtonState.Normal;
                        this.Invalidate();
                    }
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// A child control's enter arrives here with a null argument, and the null check then skips
        /// the base call, so the panel's own MouseEnter event is not raised for child movements.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            _selected = true;
            if (_highlight)
            {
                Invalidate();
            }
            else if ((_groupTitleHighlight) && (GroupTitleDisplayType != GroupTitleType.TopBar))
            {
                // Without whole-panel highlight, only the title area needs a repaint, because the
                // title fill depends on _selected.
                Invalidate(_groupTitleRecDarkBorder);
            }
            else if ((_groupTitleHighlight) && (GroupTitleDisplayType == GroupTitleType.TopBar))
            {
                Invalidate(_groupTitleRecSelectedBorder);
            }

            if (e != null)
                base.OnMouseEnter(e);
        }

        /// <summary>
        /// Resets both title states but keeps _selected while the cursor is still inside the client
        /// rectangle, as when it moves from the panel onto a child. Child leave events also arrive
        /// here, with a null argument.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if ((_selected) || (_groupTitleButtonState != ButtonState.Normal) || (_groupTitleContextMenuIconState != ButtonState.Normal))
            {
                _groupTitleButtonState = ButtonState.Normal; _groupTitleContextMenuIconState = ButtonState.Normal;

                // The real cursor position is checked instead of relying on the event, because
                // moving from the panel onto a child also raises a leave.
                if (!ClientRectangle.Contains(PointToClient(Cursor.Position)))
                    _selected = false;

                if (_highlight)
                {
                    Invalidate();
                }
                else if ((_groupTitleHighlight) && (GroupTitleDisplayType != GroupTitleType.TopBar))
                {
                    Invalidate(_groupTitleRecDarkBorder);
                }
                else if (GroupTitleDisplayType == GroupTitleType.TopBar)
                {
                    // For the top bar the tab area is repainted whether or not title highlighting
                    // is on, since the states were just reset.
                    Invalidate(_groupTitleRecSelectedBorder);
                }
            }

            if (e != null)
                base.OnMouseLeave(e);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            // Every added child forwards its enter and leave events, so hovering over children
            // keeps the panel highlighted.
            e.Control.MouseEnter += new EventHandler(this.Control_MouseEnter);
            e.Control.MouseLeave += new EventHandler(Control_MouseLeave);

            base.OnControlAdded(e);
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
           // Unhooking with new delegate objects works because delegates compare equal when they
           // wrap the same method on the same instance.
           e.Control.MouseEnter -= new EventHandler(this.Control_MouseEnter);
           e.Control.MouseLeave -= new EventHandler(Control_MouseLeave); 

            base.OnControlRemoved(e);
        }

        void Control_MouseLeave(object sender, EventArgs e)
        {
            OnMouseLeave(null);
        }

        void Control_MouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter(null);
        }

        /// <summary>
        /// Recomputes every cached rectangle from Width, Height and the title and shadow settings.
        /// Example: 200 by 100, panel shadow 5 at SouthEast, a top-bar title with default padding,
        /// width 50, indent 5 and no NorthWest title shadow. That gives a panel dark border from
        /// (0, 8) to (193, 93), a tab from (5, 1) to (54, 17) and a text area from (7, 1) to (54,
        /// 17).
        /// </summary>
        private void calculateRectangles()
        {
            int height = 0;
            if ((GroupTitle != "") && (GroupTitleDisplayType == GroupTitleType.TopBar))
            {
                // The panel starts 8 px down so the tab overlaps its top edge; a NorthWest title
                // shadow adds its depth so the shadow fits above the tab.
                height = TOPBUBBLECONTEXTWIDTH / 2;
                if ((_groupTitleDropDepth > 0) && (_groupTitleDropShadowCorner == ShadowCorner.NorthWest))
                {
                    height += _groupTitleDropDepth;
                }
            }

            // shadow is the depth plus one, so even with depth 0 the panel gives up one pixel on
            // its shadow side.
            int shadow = _dropShadow + 1;
            if (_dropShadowCorner == ShadowCorner.SouthEast)
            {
                // SouthEast keeps the panel at the top left and trims the right and bottom by the
                // shadow size; the contents sit one pixel inside the dark border.
                _panelRecContents = Rectangle.FromLTRB(1, height + 1, Width - 1 - shadow,
                    Height - 1 - shadow);
                _panelRecDarkBorder = Rectangle.FromLTRB(0, height, Width - 1 - shadow,
                    Height - 1 - shadow);
                _panelRecLightBorder = Rectangle.FromLTRB(1, height + 1, Width - shadow,
                    Height - shadow);
            }
            else if (_dropShadowCorner == ShadowCorner.NorthWest)
            {
                // NorthWest shifts the panel right and down by the shadow size and keeps it flush
                // with the right and bottom edges.
                _panelRecContents = Rectangle.FromLTRB(1 + shadow, height + 1 + shadow, Width - 1,
                    Height - 1);
                _panelRecDarkBorder = Rectangle.FromLTRB(shadow, height + shadow, Width - 1,
                    Height - 1);
                _panelRecLightBorder = Rectangle.FromLTRB(1 + shadow, height + 1 + shadow,
                    Width, Height);
            }

            if (GroupTitleDisplayType == GroupTitleType.TopBar)
            {
                // The tab top starts one pixel down; a NorthWest title shadow adds its depth, plus
                // two more when its edge is not diffuse. isMouseOnTitle and OnMouseUp repeat this
                // same sum and must stay in step with it.
                int dropDepth = 1;
                if (_groupTitleDropShadowCorner == ShadowCorner.NorthWest)
                {
                    dropDepth += _groupTitleDropDepth;
                    if ((!_groupTitleDropShadowDiffuse) && (_groupTitleDropDepth > 0))
                        dropDepth += 2;
                }

                // x is the tab's right edge, not its width; autosize measures through a temporary
                // Graphics that is disposed right after.
                int x = GroupTitleWidth + GroupTitleIndent;
                if (GroupTitleAutoSize)
                    using (Graphics g = this.CreateGraphics())
                        x = autoSize(g);
                _currentGroupTitleWidth = x;

                // The tab's bottom is twice the top offset minus one, plus the vertical padding: 8
                // * 2 - 1 + 2 = 17 with defaults.
                _groupTitleRecDarkBorder = Rectangle.FromLTRB(GroupTitleIndent, dropDepth, x - 1,
                    height * 2 - 1 + (GroupTitlePadding.Top + GroupTitlePadding.Bottom));

                // The text area is taken before the icon strip is added to the dark border, so the
                // text never runs under the icon.
                _groupTitleRecStringArea = Rectangle.FromLTRB(_groupTitleRecDarkBorder.Left + GroupTitlePadding.Left,
                    _groupTitleRecDarkBorder.Top + GroupTitlePadding.Top, _groupTitleRecDarkBorder.Right - GroupTitlePadding.Right,
                    _groupTitleRecDarkBorder.Bottom);

                if (GroupTitleContextMenuIcon)
                    _groupTitleRecDarkBorder = Rectangle.FromLTRB(_groupTitleRecDarkBorder.Left, _groupTitleRecDarkBorder.Top,
                        _groupTitleRecDarkBorder.Right + TOPBUBBLECONTEXTWIDTH, _groupTitleRecDarkBorder.Bottom);

                // Light border is the dark border shifted one pixel right and down, drawn only
                // when there is no tab shadow.
                _groupTitleRecLightBorder = Rectangle.FromLTRB(_groupTitleRecDarkBorder.Left + 1,
                    _groupTitleRecDarkBorder.Top + 1, _groupTitleRecDarkBorder.Right + 1,
                    _groupTitleRecDarkBorder.Bottom + 1);
                _groupTitleRecSelectedBorder = Rectangle.FromLTRB(_groupTitleRecDarkBorder.Left,
                    _groupTitleRecDarkBorder.Top, _groupTitleRecDarkBorder.Right + 1,
                    _groupTitleRecDarkBorder.Bottom + 1);
            }
            else if (GroupTitleDisplayType == GroupTitleType.BottomBar)
            {
                // A 14 px strip along the bottom of the panel's dark border, so it moves with the
                // shadow corner; the text area is inset by all four padding sides.
                _groupTitleRecDarkBorder = Rectangle.FromLTRB(_panelRecDarkBorder.Left, _panelRecDarkBorder.Bottom - 14,
                        _panelRecDarkBorder.Right, _panelRecDarkBorder.Bottom);

                _groupTitleRecStringArea = Rectangle.FromLTRB(_groupTitleRecDarkBorder.Left + GroupTitlePadding.Left,
                    _groupTitleRecDarkBorder.Top + GroupTitlePadding.Top, _groupTitleRecDarkBorder.Right - GroupTitlePadding.Right,
                    _groupTitleRecDarkBorder.Bottom - GroupTitlePadding.Bottom);
            }
            else if (GroupTitleDisplayType == GroupTitleType.SideBarLeft)
            {
                // A 14 px column on the left of the panel. The padding is applied rotated: Top
                // insets the left edge, Right the top, Bottom the right and Left the bottom.
                _groupTitleRecDarkBorder = Rectangle.FromLTRB(_panelRecDarkBorder.Left, _panelRecDarkBorder.Top,
                    _panelRecDarkBorder.Left + 14, _panelRecDarkBorder.Bottom);

                _groupTitleRecStringArea = Rectangle.FromLTRB(_groupTitleRecDarkBorder.Left + GroupTitlePadding.Top,
                    _groupTitleRecDarkBorder.Top + GroupTitlePadding.Right, _groupTitleRecDarkBorder.Right - GroupTitlePadding.Bottom,
                    _groupTitleRecDarkBorder.Bottom - GroupTitlePadding.Left);
            }
            else if (GroupTitleDisplayType == GroupTitleType.SideBarRight)
            {
                // A 14 px column on the right. Here Bottom insets the left edge, Left the top, Top
                // the right and Right the bottom.
                _groupTitleRecDarkBorder = Rectangle.FromLTRB(_panelRecDarkBorder.Right - 14,
                    _panelRecDarkBorder.Top, _panelRecDarkBorder.Right, _panelRecDarkBorder.Bottom);

                _groupTitleRecStringArea = Rectangle.FromLTRB(_groupTitleRecDarkBorder.Left + GroupTitlePadding.Bottom,
                    _groupTitleRecDarkBorder.Top + GroupTitlePadding.Left, _groupTitleRecDarkBorder.Right - GroupTitlePadding.Top,
                    _groupTitleRecDarkBorder.Bottom - GroupTitlePadding.Right);
            }

        }

        /// <summary>
        /// Returns 1 for the tab body, 2 for the context-menu strip (top bar only, and only when
        /// the icon is on) and 0 otherwise. The top-bar tab is rebuilt here with a fixed bottom of
        /// 15 plus the padding and the saved _currentGroupTitleWidth.
        /// </summary>
        private int isMouseOnTitle(Point cursor)
        {
            if (GroupTitleDisplayType == GroupTitleType.TopBar)
            {
                int dropDepth = 1;
                if (_groupTitleDropShadowCorner == ShadowCorner.NorthWest)
                {
                    dropDepth += _groupTitleDropDepth;
                    if ((!_groupTitleDropShadowDiffuse) && (_groupTitleDropDepth > 0))
                        dropDepth += 2;
                }


                // Rectangle.Contains excludes the right and bottom edges, so with the defaults the
                // tab covers x 5 to 53 and x 54 falls in the strip, which covers x 54 to 69.
                Rectangle rec = Rectangle.FromLTRB(GroupTitleIndent, dropDepth,
                _currentGroupTitleWidth - 1, 15 + GroupTitlePadding.Top + GroupTitlePadding.Bottom);

                if (rec.Contains(cursor))
                {
                    return 1;
                }
                else if (GroupTitleContextMenuIcon)
                {
                    Rectangle rec2 = Rectangle.FromLTRB(rec.Right, rec.Top, rec.Right + TOPBUBBLECONTEXTWIDTH,
                        rec.Bottom);

                    if (rec2.Contains(cursor))
                        return 2;
                }
            }
            else
            {
                // For other bar types the whole bar counts as the tab body, and no strip code is
                // returned.
                if (_groupTitleRecDarkBorder.Contains(cursor))
                    return 1;
            }

            return 0;
        }

        /// <summary>
        /// Returns a new six-color set for Pressed, CheckedSelected, Selected or Checked. It
        /// returns null for Normal or any other state, and for every state while the control is
        /// disabled.
        /// </summary>
        private ButtonColors buildButtonColors(ButtonState state)
        {
            ButtonColors c = null;

            if (Enabled == true)
            {
                if (state == ButtonState.Pressed)
                {
                    c = new ButtonColors();
                    c.BgOut = _buttonPressedBgOut;
                    c.BgCenter = _buttonPressedBgCenter;
                    c.BorderOut = _buttonPressedBorderOut;
                    c.BorderIn = _buttonPressedBorderIn;
                    c.GlossyNorth = _buttonPressedGlossyNorth;
                    c.GlossySouth = _buttonPressedGlossySouth;
                }
                else if (state == ButtonState.CheckedSelected)
                {
                    c = new ButtonColors();
                    c.BgOut = _buttonCheckedSelectedBgOut;
                    c.BgCenter = _buttonCheckedSelectedBgCenter;
                    c.BorderOut = _buttonCheckedSelectedBorderOut;
                    c.BorderIn = _buttonCheckedSelectedBorderIn;
                    c.GlossyNorth = _buttonCheckedSelectedGlossyNorth;
                    c.GlossySouth = _buttonCheckedSelectedGlossySouth;
                }
                else if (state == ButtonState.Selected)
                {
                    c = new ButtonColors();
                    c.BgOut = _buttonSelectedBgOut;
                    c.BgCenter = _buttonSelectedBgCenter;
                    c.BorderOut = _buttonSelectedBorderOut;
                    c.BorderIn = _buttonSelectedBorderIn;
                    c.GlossyNorth = _buttonSelectedGlossyNorth;
                    c.GlossySouth = _buttonSelectedGlossySouth;
                }
                else if (state == ButtonState.Checked)
                {
                    c = new ButtonColors();
                    c.BgOut = _buttonCheckedBgOut;
                    c.BgCenter = _buttonCheckedBgCenter;
                    c.BorderOut = _buttonCheckedBorderOut;
                    c.BorderIn = _buttonCheckedBorderIn;
                    c.GlossyNorth = _buttonCheckedGlossyNorth;
                    c.GlossySouth = _buttonCheckedGlossySouth;
                }
                else
                {
                    //nothing to do here...
                }
            }

            return c;
        }

        /// <summary>
        /// Returns the tab's right edge, not its width: the measured text width plus the horizontal
        /// padding, the indent and 3 px. For text 40.4 px wide with padding left 2, right 0 and
        /// indent 5 the sum is 50.4, which Convert.ToInt32 rounds to 50.
        /// </summary>
        private int autoSize(Graphics graphics)
        {
            SizeF size = graphics.MeasureString(_groupTitle, Font);
            return Convert.ToInt32(size.Width + GroupTitlePadding.Left + GroupTitlePadding.Right + this.GroupTitleIndent + 3);
        }
    }
}
