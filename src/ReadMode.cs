namespace App.Core
{
	/// <summary>
	/// How BinarySettingsReader.SeekRecord treats a record it does not find.
	/// </summary>
	public enum ReadMode
	{
		/// <summary>
		/// A miss throws CorruptDataException.
		/// </summary>
		Strict,

		/// <summary>
		/// A miss rewinds the stream and returns false.
		/// </summary>
		Optional
	}
}
