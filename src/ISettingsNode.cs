namespace App.Core
{
	/// <summary>
	/// Marks a settings class that TextSettingsSerializer writes as a node of "Path/Name=Value"
	/// lines.
	/// </summary>
	public interface ISettingsNode
	{
	}
}
