/*
 * Holds an offset and a scale and maps values forward and back; SubtractOffsetAndUnscale undoes
 * ScaleAndOffset, and UnscaleAndSubtractOffset undoes OffsetAndScale.
 */
namespace App.Core
{
	public sealed class LinearTransform
	{
		public LinearTransform()
		{
			Offset = 0.0;
			Scale = 1.0;
		}

		public LinearTransform(double offset, double scale)
		{
			Offset = offset;
			Scale = scale;
		}

		public double Offset { get; set; }

		public double Scale { get; set; }

		public double ScaleOnly(double value)
		{
			return value * Scale;
		}

		/// <summary>
		/// With offset 2 and scale 3, the value 4 maps to 18, and UnscaleAndSubtractOffset(18)
		/// returns 4.
		/// </summary>
		public double OffsetAndScale(double value)
		{
			return (value + Offset) * Scale;
		}

		public double ScaleAndOffset(double value)
		{
			return (value * Scale) + Offset;
		}

		/// <summary>
		/// A Scale of zero divides by zero here and yields infinity or NaN.
		/// </summary>
		public double Unscale(double value)
		{
			return value / Scale;
		}

		public double UnscaleAndSubtractOffset(double value)
		{
			return (value / Scale) - Offset;
		}

		public double SubtractOffsetAndUnscale(double value)
		{
			return (value - Offset) / Scale;
		}
	}
}
