using System;
using System.Drawing;

namespace ZaldeTia
{
	internal static class HSLColor
	{
		/// <summary>
		/// Shifts a colour in hue, saturation and luminosity on the 0-240 scale of the Windows
		/// colour dialog. Hue wraps round; saturation and luminosity stay within 0..240. Alpha is
		/// kept, and offsets 0, 0, 0 give the same colour back.
		/// </summary>
		public static Color ColorFromHSLModification(Color color, double hue, double saturation, double luminosity)
		{
			double h = ((color.GetHue() / 360.0 * 240.0 + hue) % 240.0 + 240.0) % 240.0 / 240.0;
			double s = Math.Max(0.0, Math.Min(240.0, color.GetSaturation() * 240.0 + saturation)) / 240.0;
			double l = Math.Max(0.0, Math.Min(240.0, color.GetBrightness() * 240.0 + luminosity)) / 240.0;

			double q = l < 0.5 ? l * (1.0 + s) : l + s - l * s;
			double p = 2.0 * l - q;
			return Color.FromArgb(color.A, toByte(p, q, h + 1.0 / 3.0), toByte(p, q, h), toByte(p, q, h - 1.0 / 3.0));
		}

		private static int toByte(double p, double q, double t)
		{
			if (t < 0.0) t += 1.0;
			if (t > 1.0) t -= 1.0;

			double c = p;
			if (t < 1.0 / 6.0)
				c = p + (q - p) * 6.0 * t;
			else if (t < 0.5)
				c = q;
			else if (t < 2.0 / 3.0)
				c = p + (q - p) * (2.0 / 3.0 - t) * 6.0;
			return (int)Math.Round(c * 255.0);
		}
	}
}
