using System.Drawing;

namespace ZaldeTia
{
	/// <summary>
	/// The six colours Render.DrawButton paints a glossy button with.
	/// </summary>
	internal class ButtonColors
	{
		public Color BgOut;
		public Color BgCenter;
		public Color BorderOut;
		public Color BorderIn;
		public Color GlossyNorth;
		public Color GlossySouth;
	}
}
