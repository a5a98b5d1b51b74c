using System;

namespace App.Core
{
	/// <summary>
	/// Default serialized value if no value exists inside the data stream
	/// </summary>
	public sealed class FallbackValueAttribute : Attribute
	{
		/// <summary>
		/// Assigned as is with PropertyInfo.SetValue, so its type must match the property's, e.g.
		/// 1f rather than 1 for a float.
		/// </summary>
		public object DefaultValue { get; private set; }

		public FallbackValueAttribute(object defaultValue)
		{
			this.DefaultValue = defaultValue;
		}
	}
}
