/*
 * An empty base class with no members, so it adds no state or behaviour to subclasses.
 */
namespace App.Core
{
	public class SettingsRecordBase
	{
	}
}
