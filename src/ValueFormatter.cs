using System.Reflection;

namespace App.Core
{
	public static class ValueFormatter
	{
		/// <summary>
		/// Gives the Description of the enum member that value names, the text that
		/// SettingsReader.ReadEnum matches, or empty text for a member without one.
		/// </summary>
		public static string GetDescription<T>(T value)
		{
			FieldInfo field = typeof(T).GetField(value.ToString());
			return SettingsReader.GetDescription(field);
		}
	}
}
