// Replacement for TextMeshPro: the FontStyles and TextAlignmentOptions enums, with TextMeshPro's numbers.
namespace TMPro
{
	[System.Flags]
	public enum FontStyles
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		Underline = 4,
		LowerCase = 8,
		UpperCase = 16,
		SmallCaps = 32
	}

	/// <summary>
	/// Each value is a horizontal bit (src's _HorizontalAlignmentOptions: Left 1, Center 2, Right 4)
	/// joined with a vertical bit (_VerticalAlignmentOptions: Top 256, Middle 512, Bottom 1024); the
	/// game flips the horizontal bits of a cast int.
	/// </summary>
	public enum TextAlignmentOptions
	{
		TopLeft = 257,
		Top = 258,
		TopRight = 260,
		Left = 513,
		Center = 514,
		Right = 516,
		BottomLeft = 1025,
		Bottom = 1026,
		BottomRight = 1028
	}
}
