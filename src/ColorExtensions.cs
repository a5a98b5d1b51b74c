namespace App.Core
{
	#region

	using System.Drawing;

	#endregion

	public static class ColorExtensions
	{
		/// <summary>
		/// Alpha is in the top byte, then blue and green, with red lowest. Alpha of 128 or more
		/// makes the result negative.
		/// </summary>
		public static int ToPackedArgb(this Color color)
		{
			var num = color.A << 24;
			var num2 = color.B << 16;
			var num3 = color.G << 8;
			var r = color.R;
			var num4 = num + num2 + num3 + r;

			return num4;
		}
	}
}
