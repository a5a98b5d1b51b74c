/*
 * Checks that TextSettingsSerializer writes an ISettingsNode tree as "Path/Name=Value" lines and
 * reads it back, including through a file. On reading, lines it cannot use are skipped.
 */
using System;
using System.Drawing;
using System.IO;
using App.Core;
using Xunit;

public class TextSettingsTests
{
	public class Display : ISettingsNode
	{
		public int Scale { get; set; }

		public Color Back { get; set; }
	}

	public class Root : ISettingsNode
	{
		public bool On { get; set; }

		public float Ratio { get; set; }

		public Display Display { get; set; }
	}

	[Fact]
	public void TreeRoundTripsThroughAFile()
	{
		TextSettingsSerializer serializer = new TextSettingsSerializer();
		Root root = new Root { On = true, Ratio = 1.5f, Display = new Display { Scale = 2, Back = Color.FromArgb(128, 255, 0, 0) } };
		string text = serializer.Serialize(root);
		Assert.Contains("Display/Scale=2" + Environment.NewLine, text);
		// A color is written as R,G,B,A with alpha last: 255,0,0,128.
		Assert.Contains("Display/Back=255,0,0,128" + Environment.NewLine, text);

		string path = Path.GetTempFileName();
		serializer.SaveToFile(root, path);
		Root loaded = serializer.LoadFromFile<Root>(path);
		File.Delete(path);
		Assert.True(loaded.On);
		Assert.Equal(1.5f, loaded.Ratio);
		Assert.Equal(2, loaded.Display.Scale);
		Assert.Equal(root.Display.Back, loaded.Display.Back);
	}

	[Fact]
	public void UnknownOrMalformedLinesAreIgnoredAndNullsWritten()
	{
		// A null child node is written as its name with an empty value.
		Assert.Contains("Display=" + Environment.NewLine, new TextSettingsSerializer().Serialize(new Root()));
		// "Ratio" lacks '=' and "Display/Scale=3=4" has two, so both are expected to be skipped.
		// "Missing/Scale" names no node, and "Red" is a color name.
		string text = string.Join(Environment.NewLine, "On=True", "Ratio", "Display/Scale=3=4", "Missing/Scale=1", "Display/Back=Red");
		Root loaded = new TextSettingsSerializer().Deserialize<Root>(text);
		Assert.True(loaded.On);
		Assert.Equal(0f, loaded.Ratio);
		// Display is expected to exist even though its only Scale line was skipped.
		Assert.Equal(0, loaded.Display.Scale);
		Assert.Equal(Color.Red, loaded.Display.Back);
	}
}
