/*
 * Draws rounded, glossy controls, text and images with GDI+ onto a Graphics supplied by the
 * caller. Most public methods return early on a zero-sized rectangle and turn on anti-aliasing
 * through prepGraphics. They then build a rounded path through Tools and pass it to the private
 * drawGradient or drawRec, disposing the paths, brushes and pens they create. Disabled images go
 * through createDisabledImage, which applies a colour matrix computed once by MultiplyColorMatrix
 * and cached in a static field. Text is drawn directly or, when rotated or flipped, through a
 * temporary bitmap that is turned and then copied into place.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZaldeTia
{
    // Handles the actual rendering.
    internal static class Render
    {
        /// <summary>
        /// Backing cache for disabledImageColorMatrix; it stays null until the first disabled image
        /// is drawn.
        /// </summary>
        private static System.Drawing.Imaging.ColorMatrix _disabledImageColorMatrix;
        /// <summary>
        /// Built on first access and reused for every later disabled image. MultiplyColorMatrix
        /// returns matrix2 times matrix1, and GDI+ multiplies a row colour vector on the left, so
        /// the greyscale matrix acts first and the alpha matrix second. Each colour channel becomes
        /// .2125R + .2577G + .0361B + .38, and alpha is scaled by .7. For example, opaque pure red
        /// comes out as grey .5925 with alpha .7, and opaque white as .8863 with alpha .7.
        /// </summary>
        private static System.Drawing.Imaging.ColorMatrix disabledImageColorMatrix
        {
            get
            {
                if (_disabledImageColorMatrix == null)
                {
                    _disabledImageColorMatrix = MultiplyColorMatrix(
                        new float[][] { new float[] { 1, 0, 0, 0, 0 },
                                                new float[] { 0, 1, 0, 0, 0 },
                                                new float[] { 0, 0, 1, 0, 0 },
                                                new float[] { 0, 0, 0, .7F, 0 },
                                                new float[] { 0, 0, 0, 0, 0 } },
                        new float[][] { new float[] { .2125F, .2125F, .2125F, 0, 0 },
                                                new float[] { .2577F, .2577F, .2577F, 0, 0 },
                                                new float[] { .0361F, .0361F, .0361F, 0, 0 },
                                                new float[] { 0, 0, 0, 1, 0 },
                                                new float[] { .38F, .38F, .38F, 0, 1 } });
                }
                return _disabledImageColorMatrix;
            }
        }

        # region Draw text

        /// <summary>
        /// Renders the text into an off-screen bitmap the size of tClip, applies RotateFlip with
        /// direction, then copies the result to tClip. Null or empty text, or an empty clip, draws
        /// nothing. The nine ContentAlignment values map to LineAlignment (vertical) and Alignment
        /// (horizontal), and any other value keeps the StringFormat defaults. Alignment is applied
        /// before the rotation, so it is relative to the text's own orientation rather than to
        /// tClip.
        /// </summary>
        public static void DrawString(System.Drawing.Graphics g, Rectangle tClip, string text, Color color, Font font, ContentAlignment align, RotateFlipType direction)
        {
            if (string.IsNullOrEmpty(text) || tClip.IsEmpty)
                return;

            // prep the graphics
            prepGraphics(g);

            // create the string format
            StringFormat format = new StringFormat();
            if (align == ContentAlignment.BottomCenter)
            {
                format.LineAlignment = StringAlignment.Far;
                format.Alignment = StringAlignment.Center;
            }
            else if (align == ContentAlignment.BottomLeft)
            {
                format.LineAlignment = StringAlignment.Far;
                format.Alignment = StringAlignment.Near;
            }
            else if (align == ContentAlignment.BottomRight)
            {
                format.LineAlignment = StringAlignment.Far;
                format.Alignment = StringAlignment.Far;
            }
            else if (align == ContentAlignment.MiddleCenter)
            {
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Center;
            }
            else if (align == ContentAlignment.MiddleLeft)
            {
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Near;
            }
            else if (align == ContentAlignment.MiddleRight)
            {
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Far;
            }
            else if (align == ContentAlignment.TopCenter)
            {
                format.LineAlignment = StringAlignment.Near;
                format.Alignment = StringAlignment.Center;
            }
            else if (align == ContentAlignment.TopLeft)
            {
                format.LineAlignment = StringAlignment.Near;
                format.Alignment = StringAlignment.Near;
            }
            else if (align == ContentAlignment.TopRight)
            {
                format.LineAlignment = StringAlignment.Near;
                format.Alignment = StringAlignment.Far;
            }

            // create the brush and render
            using (SolidBrush brush = new SolidBrush(color))
            {

                Bitmap bitmap = null;
                Graphics bitGraphics = null;

                // For a vertical direction the bitmap gets tClip's width and height swapped, so
                // that after a quarter-turn RotateFlip it again measures tClip.Width by
                // tClip.Height. For example, a 20x100 clip gets a 100x20 bitmap that rotates back
                // to 20x100.
                if (Tools.IsVertical(direction))
                {
                    // create a temp bitmap of the same size as the clip, but inversed widht/height
                    bitmap = new Bitmap(tClip.Height, tClip.Width);
                    bitGraphics = Graphics.FromImage(bitmap);
                    // The bitmap's own Graphics does not go through prepGraphics, so the text hint
                    // is set here. The new bitmap starts fully transparent, so only the glyphs
                    // cover what lies under tClip.
                    bitGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    bitGraphics.DrawString(text,
                                        font,
                                        brush,
                                        new Rectangle(0, 0, tClip.Height, tClip.Width),
                                        format);
                }
                else
                {
                    // create a temp bitmap of the same size as the clip
                    bitmap = new Bitmap(tClip.Width, tClip.Height);
                    bitGraphics = Graphics.FromImage(bitmap);
                    bitGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    bitGraphics.DrawString(text,
                                        font,
                                        brush,
                                        new Rectangle(0, 0, tClip.Width, tClip.Height),
                                        format);
                }


                // With RotateNoneFlipNone the bitmap stays exactly as rendered.
                bitmap.RotateFlip(direction);
                // DrawImageUnscaled uses only tClip's location; the bitmap is drawn at its own
                // pixel size.
                g.DrawImageUnscaled(bitmap, tClip);
                bitmap.Dispose();
                bitGraphics.Dispose();
            }
            format.Dispose();
        }
        /// <summary>
        /// Uses the same alignment mapping as the rotating overload but draws straight onto g
        /// within tClip, with no intermediate bitmap, so GDI+ layout wraps and clips the text to
        /// tClip.
        /// </summary>
        public static void DrawString(System.Drawing.Graphics g, Rectangle tClip, string text, Color color, Font font, ContentAlignment align)
        {
            if (string.IsNullOrEmpty(text) || tClip.IsEmpty)
                return;

            // prep the graphics
            prepGraphics(g);

            // create the string format
            StringFormat format = new StringFormat();
            if (align == ContentAlignment.BottomCenter)
            {
                format.LineAlignment = StringAlignment.Far;
                format.Alignment = StringAlignment.Center;
            }
            else if (align == ContentAlignment.BottomLeft)
            {
                format.LineAlignment = StringAlignment.Far;
                format.Alignment = StringAlignment.Near;
            }
            else if (align == ContentAlignment.BottomRight)
            {
                format.LineAlignment = StringAlignment.Far;
                format.Alignment = StringAlignment.Far;
            }
            else if (align == ContentAlignment.MiddleCenter)
            {
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Center;
            }
            else if (align == ContentAlignment.MiddleLeft)
            {
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Near;
            }
            else if (align == ContentAlignment.MiddleRight)
            {
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Far;
            }
            else if (align == ContentAlignment.TopCenter)
            {
                format.LineAlignment = StringAlignment.Near;
                format.Alignment = StringAlignment.Center;
            }
            else if (align == ContentAlignment.TopLeft)
            {
                format.LineAlignment = StringAlignment.Near;
                format.Alignment = StringAlignment.Near;
            }
            else if (align == ContentAlignment.TopRight)
            {
                format.LineAlignment = StringAlignment.Near;
                format.Alignment = StringAlignment.Far;
            }

            // create the brush and render
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.DrawString(text, font, brush, tClip, format);
            }
            format.Dispose();

        }


        #endregion

        #region Draw

        /// <summary>
        /// Paints the button in layers, each drawn over the previous one. The order is: a rounded
        /// outer fill in BgOut, a glow in BgCenter rising from the bottom edge, the outer border, a
        /// one-pixel inset inner border, and last a glossy band across the top. Zero width or
        /// height draws nothing. Null colors also draws nothing, but by then prepGraphics has
        /// already changed g's settings.
        /// </summary>
        public static void DrawButton(Graphics g, Rectangle bounds, ButtonColors colors, Corners corners, int radius)
        {
            if (bounds.Height == 0 || bounds.Width == 0)
                return;

            // prep the graphics
            prepGraphics(g);

            if (colors == null) return;

            // Pulled in one pixel on the right and bottom so that a one-pixel pen stroking the
            // path stays inside bounds. bounds3 is inset one more pixel on every side, for the
            // inner border.
            Rectangle bounds2 = Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
            Rectangle bounds3 = Rectangle.FromLTRB(bounds.Left + 1, bounds.Top + 1, bounds.Right - 2, bounds.Bottom - 2);
            Rectangle bounds4 = new Rectangle();

            // Sets the gloss band height. A narrow, tall button (width below height and height
            // over 8) gets a fixed band from Top+1 to Top+5. Otherwise the band ends at 36% of the
            // height, rounded by Convert.ToInt32, so a 30-pixel-high button ends it at Top+11
            // because 30*0.36 = 10.8.
            if (bounds.Width < bounds.Height && bounds.Height > 8)
            {
                bounds4 = Rectangle.FromLTRB(bounds.Left + 1, bounds.Top + 1, bounds.Right - 2, bounds.Top + 5);
            }
            else
            {
                bounds4 = Rectangle.FromLTRB(bounds.Left + 1, bounds.Top + 1, bounds.Right - 2, bounds.Top + System.Convert.ToInt32(bounds.Height * 0.36));
            }

            // render the outside border
            using (GraphicsPath path = Tools.RoundRectangle(bounds2, radius, corners))
            {
                // render the outer background
                using (SolidBrush brush = new SolidBrush(colors.BgOut))
                {
                    g.FillPath(brush, path);
                }

                // render the background gradient

                // 'tube' the gradient
                using (GraphicsPath path2 = new GraphicsPath())
                {
                    // The ellipse spans twice the button height, so its centre lies on
                    // bounds.Bottom and only its upper half overlaps the button. The glow
                    // therefore spreads up from the bottom edge.
                    path2.AddEllipse(new Rectangle(bounds.Left, bounds.Top, bounds.Width, bounds.Height * 2));
                    path2.CloseFigure();

                    // 'center' this tube
                    using (PathGradientBrush brush = new PathGradientBrush(path2))
                    {
                        brush.WrapMode = WrapMode.Clamp;
                        // Width / 2 is integer division before the conversion, so an odd width of
                        // 31 puts the centre at Left + 15.
                        brush.CenterPoint = new PointF(System.Convert.ToSingle(bounds.Left + bounds.Width / 2), System.Convert.ToSingle(bounds.Bottom));
                        brush.CenterColor = colors.BgCenter;

                        brush.SurroundColors = new Color[] { colors.BgOut };


                        System.Drawing.Drawing2D.Blend blend = new Blend(3);
                        blend.Factors = new float[] { 0.0F, 0.8F, 0.0F };
                        blend.Positions = new float[] { 0.0F, 0.3F, 1.0F };

                        // fill the path from the gradient
                        Region oldClip = g.Clip;
                        // SetClip receives GetBounds rather than the region itself. The gradient
                        // is therefore limited to the bounding rectangle of the rounded path
                        // intersected with the existing clip. The caller's clip is put back right
                        // after the fill.
                        Region clip = new Region(path);
                        clip.Intersect(oldClip);
                        g.SetClip(clip.GetBounds(g));
                        g.FillPath(brush, path2);
                        g.Clip = oldClip;
                        clip.Dispose();
                        oldClip.Dispose();
                    }
                }

                // render the pen of the path 
                using (Pen pen = new Pen(colors.BorderOut))
                {
                    // Stroked after the gradient so that the fill cannot cover the border.
                    g.DrawPath(pen, path);
                }
            }

            // declare the inner border path
            using (GraphicsPath path = Tools.RoundRectangle(bounds3, radius, Corners.All))
            {
                // render the inner border
                using (Pen pen = new Pen(colors.BorderIn))
                {
                    // The inner border always uses rounded corners on every side, whatever corners
                    // value was passed for the outer shape.
                    g.DrawPath(pen, path);
                }

            }


            // render the glossy layer
            using (GraphicsPath path = Tools.RoundRectangle(bounds4, radius, Corners.All))
            {

                // render the main glossy layer background
                using (LinearGradientBrush brush = new LinearGradientBrush(bounds4, colors.GlossyNorth, colors.GlossySouth, 90.0F))
                {
                    // With angle 90 the gradient runs from GlossyNorth at bounds4's top to
                    // GlossySouth at its bottom. TileFlipXY mirrors the colours for any part of
                    // the path beyond bounds4 rather than restarting them.
                    brush.WrapMode = WrapMode.TileFlipXY;
                    g.FillPath(brush, path);
                }
            }
        }

        /// <summary>
        /// Shades the top 4 pixels of r with black that fades from alpha 50 at the top edge to
        /// fully transparent, rounded with radius 3 on the north corners only.
        /// </summary>
        public static void DrawPressedShadow(Graphics g, Rectangle r)
        {
            if (r.Height == 0 || r.Width == 0)
                return;

            // prep the graphics
            prepGraphics(g);

            Rectangle smallbounds = Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Top + 4);
            // render the outside border
            using (GraphicsPath path = Tools.RoundRectangle(smallbounds, 3, Corners.North))
            {
                // render the outer background
                using (LinearGradientBrush brush = new LinearGradientBrush(smallbounds, Color.FromArgb(50, Color.Black), Color.FromArgb(0, Color.Black), 90.0F))
                {
                    brush.WrapMode = WrapMode.TileFlipXY;
                    g.FillPath(brush, path);
                }
            }
        }

        /// <summary>
        /// clip is used only for the zero-size check; the image itself is scaled into imgClip. A
        /// null image draws nothing.
        /// </summary>
        public static void DrawImage(Graphics g, Rectangle clip, Rectangle imgClip, Image img, bool enabled)
        {
            if (clip.Height == 0 || clip.Width == 0)
                return;

            // prep the graphics
            prepGraphics(g);

            if (img != null)
            {
                if (!enabled)
                {
                    // A new Bitmap is allocated on every disabled draw and is not cached; it is
                    // disposed once drawn.
                    img = createDisabledImage(img);
                }

                g.DrawImage(img, imgClip);
                // Only the temporary greyed copy is disposed; the caller's image is left
                // untouched.
                if (!enabled)
                    img.Dispose();
            }
        }

        /// <summary>
        /// Fills a rectangle rounded with a fixed radius of 4 with a two-colour gradient from p1 to
        /// p2. p1 and p2 are absolute drawing coordinates, not offsets within rec, and the colours
        /// mirror beyond them.
        /// </summary>
        public static void DrawLinearGradient(Graphics graphics, Rectangle rec, System.Drawing.Point p1, System.Drawing.Point p2, Color color1, Color color2)
        {
            if (rec.Height == 0 || rec.Width == 0)
                return;

            using (GraphicsPath path = Tools.RoundRectangle(rec, 4, Corners.All))
            {
                drawGradient(graphics, path, p1, p2, color1, color2, null, true);
            }
        }
        /// <summary>
        /// Same as the previous overload but with the caller's radius.
        /// </summary>
        public static void DrawLinearGradient(Graphics graphics, Rectangle rec, System.Drawing.Point p1, System.Drawing.Point p2, Color color1, Color color2, int radius)
        {
            if (rec.Height == 0 || rec.Width == 0)
                return;

            using (GraphicsPath path = Tools.RoundRectangle(rec, radius, Corners.All))
            {
                drawGradient(graphics, path, p1, p2, color1, color2, null, true);
            }
        }
        public static void DrawLinearGradient(Graphics graphics, GraphicsPath path, System.Drawing.Point p1, System.Drawing.Point p2, Color color1, Color color2)
        {
            drawGradient(graphics, path, p1, p2, color1, color2, null, true);
        }

        /// <summary>
        /// Color.Black and Color.White only satisfy the brush constructor; drawGradient replaces
        /// them with blend's colours and positions. If blend is null, the fill stays a plain
        /// black-to-white gradient.
        /// </summary>
        public static void DrawBlendedGradient(Graphics graphics, Rectangle rec, System.Drawing.Point p1, System.Drawing.Point p2, ColorBlend blend, int radius)
        {
            using (GraphicsPath path = Tools.RoundRectangle(rec, radius, Corners.All))
            {
                drawGradient(graphics, path, p1, p2, Color.Black, Color.White, blend, true);
            }
        }
        public static void DrawBlendedGradient(Graphics graphics, GraphicsPath path, System.Drawing.Point p1, System.Drawing.Point p2, ColorBlend blend)
        {
            drawGradient(graphics, path, p1, p2, Color.Black, Color.White, blend, true);
        }

        /// <summary>
        /// Fills the rounded rectangle with color when fill is true, and otherwise strokes its
        /// outline with a one-pixel pen.
        /// </summary>
        public static void DrawPanel(Graphics graphics, Rectangle rec, Color color, bool fill, int radius)
        {
            if (rec.Height == 0 || rec.Width == 0)
                return;
            // drawRec does not take ownership of the path, so it is disposed here.
            using (GraphicsPath path = Tools.RoundRectangle(rec, radius, Corners.All))
                drawRec(graphics, path, color, fill);
        }
        public static void DrawPanel(Graphics graphics, GraphicsPath path, Color color, bool fill)
        {
            drawRec(graphics, path, color, fill);
        }
        /// <summary>
        /// The shadow shape comes from Tools.RoundRectangleDropShadow using depth, corner and
        /// diffuse, and is filled solidly. Any translucency must therefore come from color's alpha.
        /// </summary>
        public static void DrawPanelDropShadow(Graphics graphics, Rectangle rec, Color color, ShadowCorner corner, int depth, int radius, bool diffuse)
        {
            if (rec.Height == 0 || rec.Width == 0)
                return;
            using (GraphicsPath path = Tools.RoundRectangleDropShadow(rec, radius, Corners.All, depth, corner, diffuse))
                drawRec(graphics, path, color, true);
        }
        public static void DrawPanelDropShadow(Graphics graphics, GraphicsPath path, Color color, Corners corner, int depth)
        {
            drawRec(graphics, path, color, true);
        }

        /// <summary>
        /// The gloss covers the top fraction of rec given by percentHeight, rounded on the north
        /// corners. For example, Top 10, Bottom 50 and 0.5 gives a band from 10 to 30, filled with
        /// white at alpha 30.
        /// </summary>
        public static void DrawGlossOnPanel(Graphics graphics, Rectangle rec, double percentHeight, int radius)
        {
            if (rec.Height == 0 || rec.Width == 0)
                return;
            Rectangle glossy = Rectangle.FromLTRB(rec.Left, rec.Top, rec.Right, System.Convert.ToInt32(rec.Top + (rec.Bottom - rec.Top) * percentHeight));
            using (GraphicsPath path = Tools.RoundRectangle(glossy, radius, Corners.North))
            using (Brush brush = new SolidBrush(Color.FromArgb(30, Color.White)))
            {
                graphics.FillPath(brush, path);
            }
        }

        /// <summary>
        /// The far colour keeps color's RGB but has alpha 50, so the fill fades toward translucent.
        /// </summary>
        public static void DrawCheck(Graphics graphics, GraphicsPath path, Color color)
        {
            // Uses path points 1 and 3 as the gradient ends. The path must have at least 4 points
            // or the lookup throws.
            drawGradient(graphics, path, path.PathPoints[1], path.PathPoints[3], color, Color.FromArgb(50, color), null, false);
        }

        /// <summary>
        /// Draws a small down-pointing triangle at upperLeft, optionally topped by a short bar.
        /// Each shape is first drawn in white shifted one pixel right and down, then in color at
        /// its true place, so a white edge shows below and to the right.
        /// </summary>
        public static void DrawContextMenuIcon(Graphics graphics, System.Drawing.Point upperLeft, Color color, bool upperBar)
        {
            prepGraphics(graphics);
            if (upperBar)
            {
                DrawLine(graphics, new System.Drawing.PointF(upperLeft.X + 1, upperLeft.Y + 1), new System.Drawing.PointF(upperLeft.X + 5, upperLeft.Y + 1), Color.White);
                DrawLine(graphics, new System.Drawing.PointF(upperLeft.X, upperLeft.Y), new System.Drawing.PointF(upperLeft.X + 4, upperLeft.Y), color);
            }

            // Point types 0 then 1, 1, 1 mean a start point followed by three line segments, and
            // the last point repeats the first so the outline closes. This triangle spans X to X+4
            // at Y+3 down to its tip at (X+2, Y+6).
            GraphicsPath downTriangle = new GraphicsPath(
            new System.Drawing.Point[4] {
            new System.Drawing.Point(upperLeft.X,upperLeft.Y+3) ,
            new System.Drawing.Point(upperLeft.X+4,upperLeft.Y+3) ,
            new System.Drawing.Point(upperLeft.X+2,upperLeft.Y+6) ,
            new System.Drawing.Point(upperLeft.X,upperLeft.Y+3) },
            new byte[4]{0,1,1,1});

            GraphicsPath downTriangle2 = new GraphicsPath(
            new System.Drawing.Point[4] {
            new System.Drawing.Point(upperLeft.X+1,upperLeft.Y+4) ,
            new System.Drawing.Point(upperLeft.X+5,upperLeft.Y+4) ,
            new System.Drawing.Point(upperLeft.X+3,upperLeft.Y+7) ,
            new System.Drawing.Point(upperLeft.X+1,upperLeft.Y+4) },
            new byte[4] { 0, 1, 1, 1 });

            // The white copy is filled and stroked before the coloured one so that the coloured
            // triangle covers all of it except the offset edge.
            using (SolidBrush brush = new SolidBrush(Color.White))
            {
                graphics.FillPath(brush, downTriangle2);
            }
            using (Pen pen = new Pen(Color.White))
            {
                graphics.DrawPath(pen, downTriangle2);
            }

            using (SolidBrush brush = new SolidBrush(color))
            {
                graphics.FillPath(brush, downTriangle);
            }
            using (Pen pen = new Pen(color))
            {
                graphics.DrawPath(pen, downTriangle);
            }
            downTriangle.Dispose();
            downTriangle2.Dispose();

        }


        /// <summary>
        /// Draws a one-pixel line in color. Repeated prepGraphics calls are harmless, since they
        /// only set the same two properties again.
        /// </summary>
        public static void DrawLine(Graphics graphics, PointF p1, PointF p2, Color color)
        {
            prepGraphics(graphics);
            using (Pen pen = new Pen(color))
            {
                graphics.DrawLine(pen, p1, p2);
            }
        }

        #endregion

        # region Utilities

        /// <summary>
        /// Shared fill for every gradient method: a LinearGradientBrush from p1 to p2 fills the
        /// whole path. TileFlipXY mirrors the colours back and forth outside the p1 to p2 span, so
        /// a path larger than that span shows no hard seam.
        /// </summary>
        private static void drawGradient(Graphics graphics, GraphicsPath path, System.Drawing.PointF p1, System.Drawing.PointF p2, Color c1, Color c2, ColorBlend blend, bool fill)
        {
            prepGraphics(graphics);
            using (LinearGradientBrush brush = new LinearGradientBrush(p1, p2, c1, c2))
            {
                // Once set, InterpolationColors replaces c1 and c2 entirely, using blend's colours
                // at blend's positions.
                if (blend != null)
                {
                    brush.InterpolationColors = blend;
                }

                brush.WrapMode = WrapMode.TileFlipXY;
                graphics.FillPath(brush, path);
            }
        }

        /// <summary>
        /// The path stays owned by the caller; only the brush or pen made here is disposed.
        /// </summary>
        private static void drawRec(Graphics graphics, GraphicsPath path, Color color, bool fill)
        {
            prepGraphics(graphics);
            if (fill)
            {
                using (SolidBrush brush = new SolidBrush(color))
                {
                    graphics.FillPath(brush, path);
                }
            }
            else
            {
                using (Pen pen = new Pen(color))
                {
                    graphics.DrawPath(pen, path);
                }
            }
        }

        // Creates a greyed, semi-transparent copy of the image using 'disabledImageColorMatrix'
        private static Image createDisabledImage(Image normalImage)
        {

            // create the image attributes
            System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
            // Only the colour matrix changes the pixels; no colour key turns any pixel
            // transparent.
            attributes.ClearColorKey();
            attributes.SetColorMatrix(disabledImageColorMatrix);

            // calculate the size of the disabled image
            Size disabledImageSize = normalImage.Size;

            // draw the image disabled
            Bitmap disabledImage = new Bitmap(disabledImageSize.Width, disabledImageSize.Height);
            // Draws the whole source at its pixel size into a new bitmap of the same size. The
            // returned bitmap belongs to the caller, and DrawImage disposes it after drawing.
            Graphics graphics = Graphics.FromImage(disabledImage);
            graphics.DrawImage(normalImage, new Rectangle(0, 0, disabledImageSize.Width, disabledImageSize.Height), 0, 0, disabledImageSize.Width, disabledImageSize.Height, GraphicsUnit.Pixel, attributes);
            graphics.Dispose();
            attributes.Dispose();
            return disabledImage;
        }

        // Multiplies two ColorMatrix objects
        private static System.Drawing.Imaging.ColorMatrix MultiplyColorMatrix(float[][] matrix1, float[][] matrix2)
        {
            // Both inputs must be 5x5 jagged arrays. For each column j of matrix1, the code copies
            // that column and takes its dot product with each row of matrix2, so result[i][j] =
            // sum over x of matrix2[i][x] * matrix1[x][j]. The result is the product matrix2 ×
            // matrix1.
            int SIZE = 5;

            // setup the result matrix (and a temporary matrix)
            float[][] result = new float[SIZE][];
            for (int i = 0; i < SIZE; i++)
                result[i] = new float[SIZE];
            // Scratch copy of one column of matrix1, overwritten for each j.
            float[] column = new float[SIZE];

            // perform the multiplication
            for (int j = 0; j < SIZE; j++)
            {
                // setup the temp matrix
                for (int i = 0; i < SIZE; i++)
                    column[i] = matrix1[i][j];

                // perform the dot product
                for (int i = 0; i < SIZE; i++)
                {
                    float[] row2 = matrix2[i];

                    float total = 0;
                    for (int x = 0; x < SIZE; x++)
                        total += row2[x] * column[x];

                    result[i][j] = total;
                }

            }

            // return the color matrix
            return new System.Drawing.Imaging.ColorMatrix(result);
        }

        /// <summary>
        /// Prepares the graphics for drawing
        /// </summary>
        /// <param name="g"></param>
        private static void prepGraphics(Graphics g)
        {
            // These settings stay on the caller's Graphics after the call; nothing here restores
            // them.
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        }
        # endregion

    }
}
