/*
 * Float helpers that convert between degrees and radians and compare two values within a
 * tolerance.
 */
namespace App.Core
{
	#region

	using System;

	#endregion

	public static class FloatExtensions
	{
		public static float ToRadians(this float degrees)
		{
			return degrees * ((float)Math.PI / 180f);
		}

		public static float ToDegrees(this float radians)
		{
			return radians * (180f / (float)Math.PI);
		}

		public static bool IsWithin(this float value, float other, float tolerance)
		{
			// The bound is inclusive, so a difference exactly equal to tolerance counts as within.
			return Math.Abs(other - value) <= tolerance;
		}
	}
}
