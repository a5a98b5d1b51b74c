using System;

namespace App.Core
{
	/// <summary>
	/// Internal exception which is mainly thrown when serialized data is corrupted or incomplete
	/// </summary>
    public sealed class CorruptDataException : Exception
    {
		/// <summary>
		/// Thrown for a bad signature, an out-of-range length, a short read or an unresolved object
		/// reference.
		/// </summary>
		public CorruptDataException() : base(ErrorMessages.FileIsCorrupted)
		{
		}
	}
}
