/*
 * Static drawing helpers for owner-drawn controls: a grayscale conversion, hex colour parsing,
 * button palettes derived from one base colour, a test for quarter-turn rotations, and
 * GraphicsPath builders for rounded rectangles, drop-shadow bands, a slider pointer and check
 * marks. The two palette caches are static dictionaries keyed by ARGB value; they are filled on
 * the first request for a colour and never emptied. Each path builder returns a new GraphicsPath,
 * which is IDisposable and belongs to the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace ZaldeTia
{
	internal class Tools
	{
		public Tools()
		{

		}

		public static Color ConvertColorToGrayscale(Color c)
		{
			// Luma-style weighting with the fractional part truncated, e.g. pure red (255,0,0)
			// gives 255*0.3 = 76.5, stored as 76.
			int grey = (int)(c.R * 0.3 + c.G * 0.59 + c.B * 0.11);

			// The three-argument FromArgb makes the result fully opaque, so the input alpha is not
			// carried over.
			return Color.FromArgb(grey, grey, grey);
		}

		/// <summary>
		/// Keyed by ToArgb rather than by Color, so a named colour and an unnamed colour with the
		/// same ARGB share one entry.
		/// </summary>
		static Dictionary<int, ButtonColors> _normalButtonColorCache = new Dictionary<int, ButtonColors>();

		public static ButtonColors GenerateNormalButtonColors(Color baseColor)
		{
			int baseColorArgb = baseColor.ToArgb();
			if (_normalButtonColorCache.ContainsKey(baseColorArgb))
			{
				ButtonColors returnValue;
				_normalButtonColorCache.TryGetValue(baseColorArgb, out returnValue);
				return returnValue;
			}

			ButtonColors bc = new ButtonColors();
			// Every palette entry is an HSLColor adjustment of the same base colour; only the
			// offsets differ from the highlight palette below.
			bc.BgCenter = HSLColor.ColorFromHSLModification(baseColor, 2, 0, 25);
			bc.BgOut = HSLColor.ColorFromHSLModification(baseColor, 0, 0, 0);
			bc.BorderOut = HSLColor.ColorFromHSLModification(baseColor, 0, 0, -10);
			bc.BorderIn = HSLColor.ColorFromHSLModification(baseColor, 2, 0, 30);
			bc.GlossyNorth = HSLColor.ColorFromHSLModification(baseColor, 0, 0, 27);
			bc.GlossySouth = HSLColor.ColorFromHSLModification(baseColor, 0, 0, 0);

			_normalButtonColorCache.Add(baseColorArgb, bc);

			return bc;
		}

		/// <summary>
		/// Separate from the normal cache because the same base colour maps to a different palette
		/// here.
		/// </summary>
		static Dictionary<int, ButtonColors> _highlightButtonColorCache = new Dictionary<int, ButtonColors>();

		public static ButtonColors GenerateHighlightButtonColors(Color baseColor)
		{
			int baseColorArgb = baseColor.ToArgb();
			if (_highlightButtonColorCache.ContainsKey(baseColorArgb))
			{
				ButtonColors returnValue;
				_highlightButtonColorCache.TryGetValue(baseColorArgb, out returnValue);
				return returnValue;
			}

			ButtonColors bc = new ButtonColors();
			bc.BgCenter = HSLColor.ColorFromHSLModification(baseColor, 5, 0, 45);
			bc.BgOut = HSLColor.ColorFromHSLModification(baseColor, 0, 0, 0);
			bc.BorderOut = HSLColor.ColorFromHSLModification(baseColor, 0, -50, -75);
			bc.BorderIn = HSLColor.ColorFromHSLModification(baseColor, 2, 0, 30);
			bc.GlossyNorth = HSLColor.ColorFromHSLModification(baseColor, 0, 0, 75);
			bc.GlossySouth = HSLColor.ColorFromHSLModification(baseColor, 0, 0, 15);

			_highlightButtonColorCache.Add(baseColorArgb, bc);

			return bc;
		}

		public static Color FromHex(string hex)
		{
			if (hex.StartsWith("#"))
			{
				hex = hex.Substring(1);
			}
			// The length is checked after the optional '#' is removed, so short forms like "#FFF"
			// and eight-digit forms with alpha both throw; non-hex characters fail later in
			// Int32.Parse with a FormatException.
			if (hex.Length != 6)
			{
				throw new Exception("Color not valid");
			}
			// Each two-character pair is read as base-16, e.g. "#FF8000" yields R=255, G=128, B=0,
			// always opaque.
			return Color.FromArgb(
					Int32.Parse(hex.Substring(0, 2),
						System.Globalization.NumberStyles.HexNumber),
					Int32.Parse(hex.Substring(2, 2),
						System.Globalization.NumberStyles.HexNumber),
					Int32.Parse(hex.Substring(4, 2),
						System.Globalization.NumberStyles.HexNumber));
		}

		public static bool IsVertical(RotateFlipType direction)
		{
			// Only quarter turns swap width and height. The enum's FlipY names alias these values
			// (Rotate90FlipY equals Rotate270FlipX), so they also return true.
			if (direction == RotateFlipType.Rotate90FlipNone
					|| direction == RotateFlipType.Rotate90FlipX
					|| direction == RotateFlipType.Rotate90FlipXY
					|| direction == RotateFlipType.Rotate270FlipNone
					|| direction == RotateFlipType.Rotate270FlipX
					|| direction == RotateFlipType.Rotate270FlipXY)
			{
				return true;
			}
			return false;
		}

		public static GraphicsPath SliderChisel(Rectangle r, int radius)
		{
			GraphicsPath gp = new GraphicsPath();
			int diameter = radius * 2;

			// The top edge is inset by a full diameter at each end, and the path then connects
			// into the top-right arc.
			gp.AddLine(r.Left + diameter, r.Top, r.Right - diameter, r.Top);
			if (radius > 0)
			{
				gp.AddArc(Rectangle.FromLTRB(r.Right - diameter, r.Top, r.Right, r.Top + diameter),
						-90, 90);
			}

			// A one-pixel segment at the bottom centre forms the point; GraphicsPath joins it to
			// the previous arc and the next one, giving a down-pointing shape. With radius 0 the
			// arcs are skipped, leaving a triangle.
			gp.AddLine(r.Left + r.Width / 2, r.Bottom, r.Left + r.Width / 2 - 1, r.Bottom);

			if (radius > 0)
			{
				gp.AddArc(Rectangle.FromLTRB(r.Left, r.Top, r.Left + diameter, r.Top + diameter),
						180, 90);
			}
			gp.CloseFigure();

			return gp;
		}

		public static GraphicsPath RoundRectangle(Rectangle r, int radius, Corners corners)
		{
			GraphicsPath gp = new GraphicsPath();
			int diameter = radius * 2;

			// A corner that is not in the flags gets size 0, so it stays square and its arc is
			// skipped.
			int cornerNW = (corners & Corners.NorthWest) == Corners.NorthWest ? diameter : 0;
			int cornerNE = (corners & Corners.NorthEast) == Corners.NorthEast ? diameter : 0;
			int cornerSE = (corners & Corners.SouthEast) == Corners.SouthEast ? diameter : 0;
			int cornerSW = (corners & Corners.SouthWest) == Corners.SouthWest ? diameter : 0;

			// Straight edges are drawn only when the side is longer than the full diameter plus 2,
			// even if its corners are square; otherwise the arcs join directly. For example, width
			// 20 with radius 3 gives a top line from Left+6 to Right-6.
			if (r.Width > (diameter + 2))
			{
				gp.AddLine(r.Left + cornerNW, r.Top, r.Right - cornerNE, r.Top);
			}
			if (cornerNE > 0)
			{
				// The arcs go clockwise, NE from -90, SE from 0, SW from 90 and NW from 180, so
				// the segments link into one outline.
				gp.AddArc(Rectangle.FromLTRB(r.Right - cornerNE, r.Top, r.Right, r.Top + cornerNE),
						-90, 90);
			}

			if (r.Height > (diameter + 2))
			{
				gp.AddLine(r.Right, r.Top + cornerNE, r.Right, r.Bottom - cornerSE);
			}
			if (cornerSE > 0)
			{
				gp.AddArc(Rectangle.FromLTRB(r.Right - cornerSE, r.Bottom - cornerSE, r.Right, r.Bottom),
						0, 90);
			}

			if (r.Width > (diameter + 2))
			{
				gp.AddLine(r.Right - cornerSE, r.Bottom, r.Left + cornerSW, r.Bottom);
			}
			if (cornerSW > 0)
			{
				gp.AddArc(Rectangle.FromLTRB(r.Left, r.Bottom - cornerSW, r.Left + cornerSW, r.Bottom),
						90, 90);
			}
			if (r.Height > (diameter + 2))
			{
				gp.AddLine(r.Left, r.Bottom - cornerSW, r.Left, r.Top + cornerNW);
			}
			if (cornerNW > 0)
			{
				gp.AddArc(Rectangle.FromLTRB(r.Left, r.Top, r.Left + cornerNW, r.Top + cornerNW),
						180, 90);
			}
			gp.CloseFigure();

			return gp;
		}

		public static GraphicsPath RoundRectangleDropShadow(Rectangle r, int radius, Corners corners, int shadowDepth, ShadowCorner shadowCorner, bool diffuse)
		{
			GraphicsPath gp = new GraphicsPath();
			// AddArc refuses an empty rectangle, so a radius of 0 (square corners) takes the
			// smallest arc instead.
			int diameter = Math.Max(radius * 2, 1);

			// With diffuse, the rectangle is offset 2 pixels less than the depth, but the inner
			// arcs below still use the full depth. For example, depth 4 shifts the rectangle by 2
			// and pulls the inner edge 2 pixels inside the original shape.
			if (shadowCorner == ShadowCorner.SouthEast)
			{
				if (diffuse)
				{
					shadowDepth = shadowDepth - 2;
				}
				Rectangle shadowRec = Rectangle.FromLTRB(r.Left + shadowDepth, r.Top + shadowDepth, r.Right + shadowDepth, r.Bottom + shadowDepth);
				if (diffuse)
				{
					shadowDepth += 2;
				}

				// The first two arcs trace the outer right side of the shifted rectangle. The last
				// four come back shifted by the depth, which closes a thin band along the right
				// and bottom edges rather than a filled rectangle.
				gp.AddArc(shadowRec.Right - diameter, shadowRec.Bottom - diameter, diameter, diameter, 90, -90);
				gp.AddArc(shadowRec.Right - diameter, shadowRec.Top, diameter, diameter, 0, -45);
				gp.AddArc(shadowRec.Right - shadowDepth - diameter, shadowRec.Top - shadowDepth, diameter, diameter, -45, 45);
				gp.AddArc(shadowRec.Right - shadowDepth - diameter, shadowRec.Bottom - shadowDepth - diameter, diameter, diameter, 0, 90);
				gp.AddArc(shadowRec.Left - shadowDepth, shadowRec.Bottom - shadowDepth - diameter, diameter, diameter, 90, 30);
				gp.AddArc(shadowRec.Left, shadowRec.Bottom - diameter, diameter, diameter, 135, -45);
			}
			else if (shadowCorner == ShadowCorner.NorthWest)
			{
				if (diffuse)
				{
					shadowDepth = shadowDepth - 2;
				}
				Rectangle shadowRec = Rectangle.FromLTRB(r.Left - shadowDepth, r.Top - shadowDepth, r.Right - shadowDepth, r.Bottom - shadowDepth);
				if (diffuse)
				{
					shadowDepth += 2;
				}

				// This is the mirror of the SouthEast band, running along the top and left edges
				// of the rectangle shifted up and left.
				gp.AddArc(shadowRec.Left, shadowRec.Top, diameter, diameter, -90, -90);
				gp.AddArc(shadowRec.Left, shadowRec.Bottom - diameter, diameter, diameter, -180, -45);
				gp.AddArc(shadowRec.Left + shadowDepth, shadowRec.Bottom + shadowDepth - diameter, diameter, diameter, 135, 45);
				gp.AddArc(shadowRec.Left + shadowDepth, shadowRec.Top + shadowDepth, diameter, diameter, 180, 90);
				gp.AddArc(shadowRec.Right + shadowDepth - diameter, shadowRec.Top + shadowDepth, diameter, diameter, -90, 45);
				gp.AddArc(shadowRec.Right - diameter, shadowRec.Top, diameter, diameter, -45, -30);
			}

			// Any other ShadowCorner value reaches this point with no segments added.
			gp.CloseFigure();

			return gp;
		}

		internal static GraphicsPath buildPlainCheck(Rectangle contentsRec, int checkWidth)
		{
			// Build check shape
			GraphicsPath gp = new GraphicsPath();
			// The check is an open two-segment stroke scaled by checkWidth. Its long arm ends
			// beyond the rectangle's right and top edges, e.g. 2.5 and 5 pixels out for a
			// checkWidth of 10.
			gp.AddLine(contentsRec.Left + checkWidth * 0.1f,
					contentsRec.Bottom - checkWidth * 0.55f,
					contentsRec.Left + checkWidth * 0.3f,
					contentsRec.Bottom - checkWidth * 0.25f);
			gp.AddLine(contentsRec.Left + checkWidth * 0.3f,
					contentsRec.Bottom - checkWidth * 0.25f,
					contentsRec.Right + checkWidth * 0.25f,
					contentsRec.Top - checkWidth * 0.5f);

			return gp;
		}

		internal static GraphicsPath buildGradientCheck(Rectangle contentsRec, int checkWidth)
		{
			// Build check shape
			GraphicsPath gp = new GraphicsPath();
			// Four segments trace the outline of a thick check mark. GraphicsPath joins each
			// segment's end to the next one's start, and the final point lands near the first one
			// without an explicit CloseFigure.
			gp.AddLine(contentsRec.Left + checkWidth * 0.05f,
					contentsRec.Bottom - checkWidth * 0.55f,
					contentsRec.Left + checkWidth * 0.27f,
					contentsRec.Bottom - checkWidth * 0.25f);
			gp.AddLine(contentsRec.Left + checkWidth * 0.33f,
					contentsRec.Bottom - checkWidth * 0.24f,
					contentsRec.Right + checkWidth * 0.25f,
					contentsRec.Top - checkWidth * 0.5f);
			gp.AddLine(contentsRec.Right + checkWidth * 0.18f,
					contentsRec.Top - checkWidth * 0.48f,
					contentsRec.Left + checkWidth * 0.3f,
					contentsRec.Bottom - checkWidth * 0.4f);
			gp.AddLine(contentsRec.Left + checkWidth * 0.3f,
					contentsRec.Bottom - checkWidth * 0.4f,
					contentsRec.Left + checkWidth * 0.12f,
					contentsRec.Bottom - checkWidth * 0.6f);

			return gp;
		}
	}
}
