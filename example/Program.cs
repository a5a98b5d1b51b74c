/*
 * Writes a WindowSettings to a temporary file through Handle with a BinarySettingsWriter. It then
 * reads the file back into a new object through Apply with a BinarySettingsReader and prints the
 * loaded values with the file's size.
 */
using System;
using System.IO;
using App.Core;

public class WindowSettings : SettingsObject
{
	[SettingName("Title")]
	public string Title { get; set; }

	[SettingName("Width")]
	public int Width { get; set; }

	/// <summary>
	/// Zoom is written, so on load its stored 1.5 is used and the fallback 1 is not.
	/// </summary>
	[SettingName("Zoom"), FallbackValue(1f)]
	public float Zoom { get; set; }
}

public static class Program
{
	public static void Main()
	{
		string path = Path.Combine(Path.GetTempPath(), "window.settings");
		// The using block closes the file before it is reopened for reading, so the reader sees
		// every written byte.
		using (FileStream stream = File.Create(path))
		{
			new WindowSettings { Title = "Main window", Width = 800, Zoom = 1.5f }.Handle(new BinarySettingsWriter(stream));
		}
		WindowSettings loaded = new WindowSettings();
		using (FileStream stream = File.OpenRead(path))
		{
			loaded.Apply(new BinarySettingsReader(stream));
		}
		Console.WriteLine("Title={0} Width={1} Zoom={2} ({3} bytes in {4})", loaded.Title, loaded.Width, loaded.Zoom, new FileInfo(path).Length, path);
	}
}
