/*
 * Samples a cubic Hermite curve between two points at evenly spaced parameters, building the whole
 * list once in the constructor and exposing it both as Float2Value points and as PointF values for
 * drawing.
 */
namespace App.Core
{
	#region

	using System.Collections.Generic;
	using System.Drawing;

	#endregion

	public sealed class HermiteCurveSampler
	{
		public HermiteCurveSampler(Float2Value start, Float2Value startTangent, Float2Value end, Float2Value endTangent, int count)
		{
			Points = new List<Float2Value>();
			ScreenPoints = new List<PointF>();

			// Tangents are reduced to dy/dx slopes, so a tangent whose X is zero yields an
			// infinite slope.
			var startSlope = startTangent.Y / startTangent.X;
			var endSlope = endTangent.Y / endTangent.X;
			// count must be at least 2 for the samples to reach both ends; t runs from 0 to 1
			// inclusive, e.g. count 5 gives 0, 0.25, 0.5, 0.75 and 1.
			var step = 1f / (count - 1);

			for (var i = 0; i < count; i++)
			{
				var t = step * i;
				var point = Interpolate(t, start, end, startSlope, endSlope);

				Points.Add(point);
				ScreenPoints.Add(point.ToPointF());
			}
		}

		public List<Float2Value> Points { get; private set; }

		public List<PointF> ScreenPoints { get; private set; }

		private Float2Value Interpolate(float t, Float2Value start, Float2Value end, float startSlope,
			float endSlope)
		{
			var x = start.X + (t * (end.X - start.X));

			// Scaling the slopes by the x span turns them into derivatives over u in 0 to 1, and u
			// equals t whenever end.X differs from start.X. With start (0,0), end (1,1) and both
			// slopes 1, the cubic and quadratic terms are 0, so y equals u.
			startSlope *= end.X - start.X;
			endSlope *= end.X - start.X;

			var u = (x - start.X) / (end.X - start.X);
			var cubic = (endSlope - (2f * end.Y)) + startSlope + (2f * start.Y);
			var quadratic = (3f * end.Y) - endSlope - (2f * startSlope) - (3f * start.Y);
			var y = (cubic * u * u * u) + (quadratic * u * u) + (startSlope * u) + start.Y;

			return new Float2Value(x, y);
		}
	}
}
