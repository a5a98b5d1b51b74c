/*
 * Packs a Color into one int with alpha in the top byte, then blue, green, and red in the low
 * byte; an alpha of 128 or more makes the result negative.
 */
namespace App.Core
{
	#region

	using System.Drawing;

	#endregion

	public static class ColorExtensions
	{
		public static int ToPackedArgb(this Color color)
		{
			return (color.A << 24) + (color.B << 16) + (color.G << 8) + color.R;
		}
	}
}
