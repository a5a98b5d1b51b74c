/*
 * Holds the user-facing error texts. UnableToOpenPage takes the page as format argument {0}.
 */
namespace App.Core
{
	public static class ErrorMessages
	{
		public const string FileIsCorrupted = "The file is corrupted or incomplete.";

		public const string UnableToOpenPage = "Unable to open the page {0}.";
	}
}
