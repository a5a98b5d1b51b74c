namespace App.Core
{
	public struct Float3Value
	{
		public float Single_0;

		public float Single_1;

		public float Single_2;

		public Float3Value(float x, float y, float z)
		{
			this.Single_0 = x;
			this.Single_1 = y;
			this.Single_2 = z;
		}
	}
}
