using System;

namespace App.Core
{
	/// <summary>
	/// Exclude this property from serialization
	/// </summary>
	public sealed class NonPersistentAttribute : Attribute
	{

	}
}
