/*
 * Stores values as strings under keys in an IConfigStore. Numbers use current-culture ToString,
 * DateTime and TimeSpan are stored as ticks, and vectors and HSV colors as semicolon-separated
 * parts. Color is stored as one ARGB integer.
 */
namespace App.Core {
using System;
using System.Drawing;

public class SettingsWriter {
	public void WriteRaw(IConfigStore store, string key, string value) {
		// A null string leaves any existing entry in the store unchanged.
		if (value != null) {
			store.SetValue(key, value);
		}
	}

	public void WriteBool(IConfigStore store, string key, bool value) {
		this.WriteRaw(store, key, value.ToString());
	}

	public void WriteInt(IConfigStore store, string key, int value) {
		this.WriteRaw(store, key, value.ToString());
	}

	public void WriteLong(IConfigStore store, string key, long value) {
		this.WriteRaw(store, key, value.ToString());
	}

	public void WriteFloat(IConfigStore store, string key, float value) {
		this.WriteRaw(store, key, value.ToString());
	}

	public void WriteDateTime(IConfigStore store, string key, DateTime value) {
		this.WriteRaw(store, key, value.Ticks.ToString());
	}

	public void WriteTimeSpan(IConfigStore store, string key, TimeSpan value) {
		this.WriteRaw(store, key, value.Ticks.ToString());
	}

	public void WriteFloat3(IConfigStore store, string key, Float3Value value) {
		this.WriteRaw(store, key, string.Format("{0};{1};{2}", value.X, value.Y, value.Z));
	}

	public void WriteHsvColor(IConfigStore store, string key, PackedColor value) {
		this.WriteRaw(store, key, string.Format("{0};{1};{2}", value.R, value.G, value.B));
	}

	public void WriteColor(IConfigStore store, string key, Color value) {
		this.WriteRaw(store, key, string.Format("{0}", value.ToArgb()));
	}

	public void WriteFormatted<T>(IConfigStore store, string key, T value) where T : struct, IConvertible {
		// The description text from ValueFormatter is stored, not the numeric value.
		string text = ValueFormatter.GetDescription<T>(value);
		this.WriteRaw(store, key, text);
	}
}
}
