/*
 * Holds the control color scheme as compile-time string constants, each a six-digit hex color in
 * #RRGGBB form, grouped by control and then by part or state. The class is static and internal, so
 * code in the same assembly reads the values by name, with no instance or initialization order
 * involved. Several entries repeat the same literal, such as #15428B and #E7F2FF, but each is its
 * own constant, so editing one leaves the others unchanged.
 */
namespace ZaldeTia
{
	#region ColorTable
	/*
		Modify this class to change the color scheme of the controls
	*/

	internal static class ColorTable
	{
		/// <summary>
		/// Hex digits decode in pairs: #15428B is red 0x15 = 21, green 0x42 = 66, blue 0x8B = 139.
		/// The same literal recurs below as several dark borders, both drop shadows and the
		/// progress sticky peak.
		/// </summary>
		public const string Text = "#15428B";

		/* Label */
		public const string LabelBackgroundWest = "#ecf4ff";
		/// <summary>
		/// Equal to LabelBackgroundWest, so both label background ends hold #ecf4ff.
		/// </summary>
		public const string LabelBackgroundEast = "#ecf4ff";
		public const string LabelDarkBorder = "#15428B";
		public const string LabelLightBorder = "#E7F2FF";

		/* Check Box */
		public const string CheckBoxCheckFore = "#000000";
		public const string CheckBoxCheckShadow = "#969696";
		public const string CheckBoxDropShadow = "#15428B";
		public const string CheckBoxDarkBorder = "#15428B";
		public const string CheckBoxLightBorder = "#E7F2FF";
		public const string CheckBoxBackgroundWest = "#ecf4ff";
		public const string CheckBoxBackgroundEast = "#FFFFFF";
		public const string CheckBoxPressedBackgroundWest = "#FFCC11";
		public const string CheckBoxPressedBackgroundEast = "#FFFFFF";

		/* Progress */
		public const string ProgressBackgroundWest = "#C8D9ED";
		public const string ProgressBackgroundEast = "#E7F2FF";
		public const string ProgressDarkBorder = "#15428B";
		public const string ProgressLightBorder = "#E7F2FF";
		/// <summary>
		/// Pure red: red 0xFF = 255, green and blue 0.
		/// </summary>
		public const string ProgressDarkClippingBorder = "#FF0000";
		public const string ProgressLightClippingBorder = "#FEF2FF";
		public const string ProgressStickyPeak = "#15428B";

		/* TAB */
		public const string TabContentNorth = "#C8D9ED";
		public const string TabContentSouth = "#E7F2FF";

		/* Panel */
		public const string PanelDropShadow = "#15428B";
		public const string PanelDarkBorder = "#15428B";
		public const string PanelLightBorder = "#FFFFFF";
		public const string PanelBackgroundSelected = "#E8FFFD";

		/* Normal Button */
		public const string ButtonNormalBgOut = "#C1D5F1";
		public const string ButtonNormalBgCenter = "#CFE0F7";
		public const string ButtonNormalBorderOut = "#B9D0ED";
		public const string ButtonNormalBorderIn = "#E3EDFB";
		public const string ButtonNormalGlossyNorth = "#DEEBFE";
		public const string ButtonNormalGlossySouth = "#CBDEF6";

		/* disabled Button */
		public const string ButtonDisabledBgOut = "#E0E4E8";
		public const string ButtonDisabledBgCenter = "#E8EBEF";
		public const string ButtonDisabledBorderOut = "#C5D1DE";
		public const string ButtonDisabledBorderIn = "#F1F3F5";
		public const string ButtonDisabledGlossyNorth = "#F0F3F6";
		public const string ButtonDisabledGlossySouth = "#EAEDF1";

		/* selected Button */
		public const string ButtonSelectedBgOut = "#FFD646";
		public const string ButtonSelectedBgCenter = "#FFEAAC";
		public const string ButtonSelectedBorderOut = "#C2A978";
		public const string ButtonSelectedBorderIn = "#FFF2C7";
		public const string ButtonSelectedGlossyNorth = "#FFFDDB";
		public const string ButtonSelectedGlossySouth = "#FFE793";

		/* pressed Button */
		public const string ButtonPressedBgOut = "#F88F2C";
		public const string ButtonPressedBgCenter = "#FDF1B0";
		/// <summary>
		/// The pressed and checked-selected sets share this border pair, #8E8165 outside and
		/// #F9C65A inside.
		/// </summary>
		public const string ButtonPressedBorderOut = "#8E8165";
		public const string ButtonPressedBorderIn = "#F9C65A";
		public const string ButtonPressedGlossyNorth = "#FDD5A8";
		public const string ButtonPressedGlossySouth = "#FBB062";

		/* checked selected Button */
		public const string ButtonCheckedSelectedBgOut = "#F9AA45";
		public const string ButtonCheckedSelectedBgCenter = "#FDEA9D";
		public const string ButtonCheckedSelectedBorderOut = "#8E8165";
		public const string ButtonCheckedSelectedBorderIn = "#F9C65A";
		public const string ButtonCheckedSelectedGlossyNorth = "#F8DBB7";
		public const string ButtonCheckedSelectedGlossySouth = "#FED18E";

		/* checked Button */
		public const string ButtonCheckedBgOut = "#F96601";
		public const string ButtonCheckedBgCenter = "#FDA649";
		public const string ButtonCheckedBorderOut = "#8E3010";
		public const string ButtonCheckedBorderIn = "#F98106";
		public const string ButtonCheckedGlossyNorth = "#F89772";
		public const string ButtonCheckedGlossySouth = "#FE903A";

	}
	#endregion
}
