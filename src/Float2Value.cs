/*
 * A mutable pair of floats with conversions from the System.Drawing types and per-axis arithmetic,
 * min, max and comparisons that return new values.
 */
namespace App.Core
{
	using System.Drawing;

	/// <summary>
	/// A 2D point or size. The comparisons hold only when they hold on both axes.
	/// </summary>
	public struct Float2Value
	{
		public float X;

		public float Y;

		public Float2Value(float x, float y)
		{
			this.X = x;
			this.Y = y;
		}

		/// <summary>
		/// Point holds ints, which convert to float. Values above 2^24 can lose precision.
		/// </summary>
		public Float2Value(Point point) : this(point.X, point.Y)
		{
		}

		public Float2Value(Size size) : this(size.Width, size.Height)
		{
		}

		public PointF ToPointF()
		{
			return new PointF(this.X, this.Y);
		}

		public static Float2Value Add(Float2Value first, Float2Value second)
		{
			return new Float2Value(first.X + second.X, first.Y + second.Y);
		}

		public static Float2Value Subtract(Float2Value first, Float2Value second)
		{
			return new Float2Value(first.X - second.X, first.Y - second.Y);
		}

		/// <summary>
		/// Multiplies axis by axis rather than forming a dot product: (2,3) and (4,5) give (8,15).
		/// </summary>
		public static Float2Value Multiply(Float2Value first, Float2Value second)
		{
			return new Float2Value(first.X * second.X, first.Y * second.Y);
		}

		/// <summary>
		/// Follows float rules, so a zero divisor gives infinities or NaN rather than an exception.
		/// </summary>
		public static Float2Value Divide(Float2Value value, float divisor)
		{
			return new Float2Value(value.X / divisor, value.Y / divisor);
		}

		public static Float2Value Min(Float2Value first, Float2Value second)
		{
			return new Float2Value(System.Math.Min(first.X, second.X), System.Math.Min(first.Y, second.Y));
		}

		public static Float2Value Max(Float2Value first, Float2Value second)
		{
			return new Float2Value(System.Math.Max(first.X, second.X), System.Math.Max(first.Y, second.Y));
		}

		/// <summary>
		/// Because both axes must agree, two values can fail every comparison. For (1,5) against
		/// (2,3), GreaterThan and LessThanOrEqual are both false.
		/// </summary>
		public static bool GreaterThan(Float2Value first, Float2Value second)
		{
			return first.X > second.X && first.Y > second.Y;
		}

		public static bool GreaterThanOrEqual(Float2Value first, Float2Value second)
		{
			return first.X >= second.X && first.Y >= second.Y;
		}

		public static bool LessThanOrEqual(Float2Value first, Float2Value second)
		{
			return first.X <= second.X && first.Y <= second.Y;
		}
	}
}
