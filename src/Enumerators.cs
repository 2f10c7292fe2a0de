using System;
using System.Xml.Serialization;

namespace ZaldeTia
{
	#region Corners
	/// <summary>
	/// Flags value representing all corners in a rectangle
	/// </summary>
	public enum Corners
	{
		/// <summary>
		/// The values start at 2, not 1, so no bit 1 exists. All is 30 = 2 + 4 + 8 + 16, so any new
		/// corner value must also be added to All by hand.
		/// </summary>
		None		= 0,
		/// <summary>
		/// The type has no [Flags] attribute. A combination without its own name, such as NorthWest
		/// | SouthEast (10), prints as the number from ToString.
		/// </summary>
		NorthWest	= 2,
		NorthEast	= 4,
		SouthEast	= 8,
		SouthWest	= 16,
		All			= 30,
		/// <summary>
		/// The combined sides resolve to North 6, South 24, East 12 and West 18.
		/// </summary>
		North		= NorthEast | NorthWest,
		South		= SouthEast | SouthWest,
		East		= NorthEast | SouthEast,
		West		= NorthWest | SouthWest
	}
	#endregion

	#region ShadowCorner
	/// <summary>
	/// Flags value representing the drop shadow from the SouthEast corner or the NorthWest in a rectangle
	/// </summary>
	public enum ShadowCorner
	{
		/// <summary>
		/// SouthEast is 0, so a field that is never set defaults to it.
		/// </summary>
		SouthEast,
		NorthWest
	}
	#endregion

	#region GroupTitle
	/// <summary>
	/// Type of Group Title
	/// </summary>
	public enum GroupTitleType
	{
		/// <summary>
		/// Title will be a bubble in the top middle of the panel
		/// </summary>
		TopBar,

		/// <summary>
		/// Title will be a bar placed at the bottom of the panel
		/// </summary>
		BottomBar,

		/// <summary>
		/// Title will be a bar that will be placed as an extra panel on the 
		/// left side of the panel
		/// </summary>
		SideBarLeft,

		/// <summary>
		/// Title will be a bar that will be placed as an extra panel on the 
		/// right side of the panel
		/// </summary>
		SideBarRight
	}
	#endregion

	#region FontStyle
	/// <summary>
	/// 3D style  of label and text box content
	/// </summary>
	[Serializable]
	[XmlType(Namespace ="urn:ZaldeTia")]
	public enum FontStyle
	{
		/// <summary>
		/// Looks like it is carved in 
		/// </summary>
		Etched,
		/// <summary>
		/// Looks like it is raised
		/// </summary>
		Raised,
		/// <summary>
		/// No particular 3D effect
		/// </summary>
		Normal,
		/// <summary>
		/// Casts a shadow below and to the right
		/// </summary>
		DropShadow
	}
	#endregion

	#region ButtonState
	/// <summary>
	/// Look of a button-like part of a control
	/// </summary>
	public enum ButtonState
	{
		/// <summary>
		/// Neither hovered nor pressed
		/// </summary>
		Normal,
		/// <summary>
		/// The pointer is over it
		/// </summary>
		Selected,
		/// <summary>
		/// The left button is held down on it
		/// </summary>
		Pressed,
		/// <summary>
		/// Toggled on
		/// </summary>
		Checked,
		/// <summary>
		/// Toggled on, with the pointer over it
		/// </summary>
		CheckedSelected
	}
	#endregion

	#region Orientation
	/// <summary>
	/// Dirction used for displaying text
	/// </summary>
	public enum Orientation
	{
		/// <summary>
		/// Text will run vertically from bottom to top
		/// </summary>
		Left,

		/// <summary>
		/// Text will run vertically from top to bottom
		/// </summary>
		Right,

		/// <summary>
		/// Text will run horizontally from right to left
		/// </summary>
		Top,

		/// <summary>
		/// Text will run horizontally from left to right
		/// </summary>
		Bottom
	}
	#endregion
}
