/*
 * A plain mutable triple of floats with no operations. The key/value tests store it as a point.
 */
namespace App.Core
{
	public struct Float3Value
	{
		public float X;

		public float Y;

		public float Z;

		public Float3Value(float x, float y, float z)
		{
			this.X = x;
			this.Y = y;
			this.Z = z;
		}
	}
}
