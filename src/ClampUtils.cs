/*
 * Overloads of one clamp rule for int, uint, float, double and decimal, returning min below the
 * range, max above it and the value itself inside.
 */
namespace App.Core
{
	public static class ClampUtils
	{
		public static int Clamp(int value, int min, int max)
		{
			// min is tested first, so when min exceeds max a value below min returns min and any
			// other returns max; e.g. Clamp(5, 10, 0) gives 10 and Clamp(20, 10, 0) gives 0.
			return value < min ? min : value > max ? max : value;
		}

		public static uint Clamp(uint value, uint min, uint max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Clamp(float value, float min, float max)
		{
			// A NaN value fails both comparisons and is returned as NaN.
			return value < min ? min : value > max ? max : value;
		}

		public static double Clamp(double value, double min, double max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static decimal Clamp(decimal value, decimal min, decimal max)
		{
			return value < min ? min : value > max ? max : value;
		}
	}
}
