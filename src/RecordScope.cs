/*
 * Ties a record's begin and end to a using block. Construction opens the record on a writer or
 * reader; Dispose closes it with the same id. Reading uses Strict mode, so a missing record throws
 * CorruptDataException.
 */
namespace App.Core {
using System;
using System.Globalization;

public sealed class RecordScope : IDisposable {
	private BinarySettingsWriter writer;
	private BinarySettingsReader reader;
	private int id;

	public RecordScope(BinarySettingsWriter writer, int id) {
		this.writer = writer;
		this.id = id;
		this.writer.BeginRecord(this.id);
	}
	public RecordScope(BinarySettingsReader reader, int id) {
		this.reader = reader;
		this.id = id;
		this.reader.SeekRecord(this.id, ReadMode.Strict);
	}
	public static RecordScope BeginWrite<T>(BinarySettingsWriter writer, T recordId) where T : IConvertible {
		return new RecordScope(writer, recordId.ToInt32(CultureInfo.CurrentCulture));
	}
	public static RecordScope BeginRead<T>(BinarySettingsReader reader, T recordId) where T : IConvertible {
		return new RecordScope(reader, recordId.ToInt32(CultureInfo.CurrentCulture));
	}
	public void Dispose() {
		if (this.writer != null) {
			this.writer.EndRecord(this.id);
		}
		if (this.reader != null) {
			this.reader.CloseRecord(this.id);
		}
	}
}
}
