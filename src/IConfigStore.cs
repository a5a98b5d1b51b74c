namespace App.Core
{
	/// <summary>
	/// A key/value store that SettingsReader and SettingsWriter use. The caller provides it.
	/// </summary>
	public interface IConfigStore
	{
		object GetValue(string key);

		void SetValue(string key, object value);
	}
}
