namespace App.Core
{
	/// <summary>
	/// Reads itself from and writes itself to the binary settings format.
	/// </summary>
	public interface IBundleHandler
	{
		void Apply(BinarySettingsReader reader);

		void Handle(BinarySettingsWriter writer);
	}
}
