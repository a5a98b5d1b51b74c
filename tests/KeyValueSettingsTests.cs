/*
 * Exercises SettingsWriter and SettingsReader against an in-memory IConfigStore. Each typed value
 * written under a key reads back equal, and enums are stored as their Description text. A missing
 * or unparsable entry yields the caller's default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using App.Core;
using Xunit;

public class KeyValueSettingsTests
{
	private enum Mode
	{
		[Description("Fast mode")]
		Fast,

		[Description("Safe mode")]
		Safe
	}

	/// <summary>
	/// GetValue returns null for an unknown key, which the reader answers with the default, as the
	/// "missing" cases check.
	/// </summary>
	private class Store : IConfigStore
	{
		public Dictionary<string, object> Values = new Dictionary<string, object>();

		public object GetValue(string key)
		{
			object value;
			return this.Values.TryGetValue(key, out value) ? value : null;
		}

		public void SetValue(string key, object value)
		{
			this.Values[key] = value;
		}
	}

	[Fact]
	public void TypedValuesRoundTripThroughTheStore()
	{
		Store store = new Store();
		SettingsWriter writer = new SettingsWriter();
		SettingsReader reader = new SettingsReader();
		DateTime time = new DateTime(2026, 12, 14, 1, 2, 3);
		writer.WriteBool(store, "bool", true);
		writer.WriteInt(store, "int", -4);
		writer.WriteLong(store, "long", 1L << 40);
		writer.WriteFloat(store, "float", 2.5f);
		writer.WriteDateTime(store, "time", time);
		writer.WriteTimeSpan(store, "span", TimeSpan.FromSeconds(90));
		writer.WriteFloat3(store, "point", new Float3Value(1, 2.5f, -3));
		writer.WriteHsvColor(store, "hsv", new PackedColor(0.2f, 0.4f, 0.6f));
		writer.WriteColor(store, "color", Color.FromArgb(128, 1, 2, 3));
		writer.WriteFormatted(store, "mode", Mode.Safe);

		// WriteFormatted stores the Description, not the member name, and ReadEnum maps that text
		// back to Safe.
		Assert.Equal("Safe mode", store.Values["mode"]);
		Assert.True(reader.ReadBool(store, "bool", false));
		Assert.Equal(-4, reader.ReadInt(store, "int", 0));
		Assert.Equal(1L << 40, reader.ReadLong(store, "long", 0));
		Assert.Equal(2.5f, reader.ReadFloat(store, "float", 0));
		Assert.Equal(time, reader.ReadDateTime(store, "time", DateTime.MinValue));
		Assert.Equal(TimeSpan.FromSeconds(90), reader.ReadTimeSpan(store, "span", TimeSpan.Zero));
		Assert.Equal(new Float3Value(1, 2.5f, -3), reader.ReadPoint3D(store, "point", new Float3Value()));
		// The PackedColor written with WriteHsvColor is expected back unchanged through
		// ReadSize3D.
		Assert.Equal(new PackedColor(0.2f, 0.4f, 0.6f), reader.ReadSize3D(store, "hsv", new PackedColor()));
		// Compares ARGB values because Color equality also compares name and known-color state,
		// not only the channels.
		Assert.Equal(Color.FromArgb(128, 1, 2, 3).ToArgb(), reader.ReadColor(store, "color", Color.Empty).ToArgb());
		Assert.Equal(Mode.Safe, reader.ReadEnum(store, "mode", Mode.Fast));
	}

	[Fact]
	public void MissingOrUnparsableValuesGiveTheDefault()
	{
		Store store = new Store();
		store.SetValue("bad", "x");
		// Holds two parts where a point needs three, so the default point is expected.
		store.SetValue("short", "1;2");
		SettingsReader reader = new SettingsReader();
		Float3Value point = new Float3Value(7, 8, 9);
		Assert.Equal(5, reader.ReadInt(store, "missing", 5));
		// "x" parses as neither a bool nor a color nor a described enum member, so each read falls
		// back.
		Assert.True(reader.ReadBool(store, "bad", true));
		Assert.Equal(point, reader.ReadPoint3D(store, "short", point));
		Assert.Equal(point, reader.ReadPoint3D(store, "missing", point));
		Assert.Equal(Color.Blue, reader.ReadColor(store, "bad", Color.Blue));
		Assert.Equal(Mode.Safe, reader.ReadEnum(store, "bad", Mode.Safe));
		Assert.Equal(Mode.Safe, reader.ReadEnum(store, "missing", Mode.Safe));
	}
}
