/*
 * Reads nested, length-prefixed records from a stream and decodes typed values from the innermost
 * open record. SeekRecord scans sibling records for a wanted id and pushes the match onto
 * openRecords. Every read charges its byte count against each open record, so each one always
 * knows how much of its body is left. CloseRecord skips whatever was left unread and pops the
 * record. Object references resolve only if RegisterObject is called in the same order the writer
 * registered them.
 */
namespace App.Core {
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;

public sealed class BinarySettingsReader : SerializerBase {
	private struct ObjectReference {
		public object Value;
		public int TypeId;

		public ObjectReference(object value, int typeId) {
			this.Value = value;
			this.TypeId = typeId;
		}
	}
	private BinaryReader reader;
	/// <summary>
	/// Innermost open record; null at top level, where reads are bounded by the stream length
	/// instead.
	/// </summary>
	private StoredRecord current;
	/// <summary>
	/// Stack of open records, outermost first; the last entry is always current.
	/// </summary>
	private List<StoredRecord> openRecords = new List<StoredRecord>();
	/// <summary>
	/// Looked up by the index stored in the data, so list position must match the writer's
	/// registration order.
	/// </summary>
	private List<ObjectReference> objects = new List<ObjectReference>();

	public BinarySettingsReader(Stream stream) {
		this.reader = new BinaryReader(stream);
	}
	public void RegisterObject<T>(object value, T typeId) where T : IConvertible {
		int id = typeId.ToInt32(CultureInfo.CurrentCulture);
		this.objects.Add(new ObjectReference(value, id));
	}
	public bool SeekRecord<T>(T recordId, ReadMode mode = ReadMode.Strict) where T : IConvertible {
		// Saved together with each open record's count, so that an Optional miss can rewind both.
		long position = this.reader.BaseStream.Position;
		foreach (StoredRecord open in this.openRecords) {
			open.Mark();
		}

		while (this.HasMoreRecords()) {
			StoredRecord record = StoredRecord.Read(this.reader);
			if (record == null) {
				throw new CorruptDataException();
			}
			// The 12 header bytes just read belong to every enclosing record's body. For example,
			// a parent with 40 left drops to 28.
			foreach (StoredRecord open in this.openRecords) {
				open.SkipHeader();
			}
			// The child's body must fit in what the parent has left: with 28 left, a child
			// claiming 30 is corrupt.
			if (this.current != null && !this.current.HasBytes(record.Remaining)) {
				throw new CorruptDataException();
			}

			if (record.Id == recordId.ToInt32(CultureInfo.CurrentCulture)) {
				this.openRecords.Add(record);
				this.current = record;
				return true;
			}
			// A non-matching sibling is consumed whole, so the next loop pass starts at the
			// following header.
			this.SkipRecord(record);
		}

		// In Strict mode a missing record is an error; Optional rewinds and reports false instead.
		if (mode == ReadMode.Strict) {
			throw new CorruptDataException();
		}
		this.reader.BaseStream.Seek(position, SeekOrigin.Begin);
		foreach (StoredRecord open in this.openRecords) {
			open.Restore();
		}

		return false;
	}
	public object ReadValue(Type type) {
		object result;
		if (type == typeof(bool)) {
			result = this.ReadBool();
		} else {
			// Enums are stored as their int value, matching the writer.
			if (type == typeof(int) || type.IsEnum) {
				result = this.ReadInt();
			} else {
				if (type == typeof(uint)) {
					result = this.ReadUInt();
				} else {
					if (type == typeof(long)) {
						result = this.ReadLong();
					} else {
						if (type == typeof(float)) {
							result = this.ReadFloat();
						} else {
							if (type == typeof(string)) {
								result = this.ReadString();
							} else {
								if (type == typeof(Float2Value)) {
									result = this.ReadFloat2();
								} else {
									if (type == typeof(Float3Value)) {
										result = this.ReadFloat3();
									} else {
										if (type == typeof(DateTime)) {
											result = this.ReadDateTime();
										} else {
											if (type == typeof(Color)) {
												result = this.ReadColor();
											} else {
												if (type == typeof(PackedColor)) {
													result = this.ReadHsvColor();
												} else {
													if (type == typeof(Font)) {
														result = this.ReadFont();
													} else {
														if (type == typeof(Guid)) {
															result = this.ReadGuid();
														} else {
															// A byte array is stored as an int count followed by
															// the bytes. Unlisted types read nothing and yield
															// null.
															result = type == typeof(byte[]) ? this.ReadBytes(this.ReadInt()) : null;
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return result;
	}
	public bool ReadBool() {
		// Only the innermost record is checked, because each outer record's count already covers
		// it.
		this.EnsureBytes(1);
		bool result = this.reader.ReadBoolean();
		foreach (StoredRecord open in this.openRecords) {
			open.Skip(1);
		}

		return result;
	}
	public int ReadInt() {
		this.EnsureBytes(4);
		int result = this.reader.ReadInt32();
		foreach (StoredRecord open in this.openRecords) {
			open.Skip(4);
		}

		return result;
	}
	public uint ReadUInt() {
		this.EnsureBytes(4);
		uint result = this.reader.ReadUInt32();
		foreach (StoredRecord open in this.openRecords) {
			open.Skip(4);
		}

		return result;
	}
	public long ReadLong() {
		this.EnsureBytes(8);
		long result = this.reader.ReadInt64();
		foreach (StoredRecord open in this.openRecords) {
			open.Skip(8);
		}

		return result;
	}
	public float ReadFloat() {
		this.EnsureBytes(4);
		float result = this.reader.ReadSingle();
		foreach (StoredRecord open in this.openRecords) {
			open.Skip(4);
		}

		return result;
	}
	public string ReadString() {
		// The int read first is the byte count used both for the bounds check and for the charge
		// against open records.
		int length = this.ReadInt();
		this.EnsureBytes(length);
		string result = this.reader.ReadString();
		foreach (StoredRecord open in this.openRecords) {
			open.Skip(length);
		}

		return result;
	}
	public Float2Value ReadFloat2() {
		return new Float2Value {
			X = this.ReadFloat(),
			Y = this.ReadFloat()
		};
	}
	public Float3Value ReadFloat3() {
		return new Float3Value {
			X = this.ReadFloat(),
			Y = this.ReadFloat(),
			Z = this.ReadFloat()
		};
	}
	public DateTime ReadDateTime() {
		uint low = (uint)this.ReadInt();
		uint high = (uint)this.ReadInt();
		// Each half goes through uint before widening, so the low word is not sign-extended: low
		// -1 and high 1 give 0xFFFFFFFF + (1 << 32) = 8589934591.
		long fileTimeUtc = (long)((ulong)low + ((ulong)high << 32));
		return DateTime.FromFileTimeUtc(fileTimeUtc);
	}
	public Color ReadColor() {
		// A leading flag selects a color name or a packed ARGB int.
		if (this.ReadBool()) {
			string name = this.ReadString();
			return Color.FromName(name);
		}
		int argb = this.ReadInt();
		return Color.FromArgb(argb);
	}
	public PackedColor ReadHsvColor() {
		Color color = this.ReadColor();
		return new PackedColor(color);
	}
	public Font ReadFont() {
		string name = this.ReadString();
		float size = this.ReadFloat();
		return new Font(name, size);
	}
	public Guid ReadGuid() {
		this.EnsureBytes(16);
		byte[] bytes = this.reader.ReadBytes(16);
		this.openRecords.ForEach(delegate(StoredRecord record) {
			record.Skip(16);
		});
		return new Guid(bytes);
	}
	public byte[] ReadBytes(int count) {
		this.EnsureBytes(count);
		byte[] result = this.reader.ReadBytes(count);
		this.openRecords.ForEach(delegate(StoredRecord record) {
			record.Skip(count);
		});
		return result;
	}
	/// <summary>
	/// When the record has no bytes left for the value, the default is returned and nothing is
	/// consumed, so data lacking trailing fields still loads.
	/// </summary>
	public bool ReadBoolOrDefault(bool defaultValue) {
		if (this.HasBytes(1)) {
			return this.ReadBool();
		}
		return defaultValue;
	}
	public int ReadIntOrDefault(int defaultValue) {
		if (this.HasBytes(4)) {
			return this.ReadInt();
		}
		return defaultValue;
	}
	public float ReadFloatOrDefault(float defaultValue) {
		if (this.HasBytes(4)) {
			return this.ReadFloat();
		}
		return defaultValue;
	}
	public object ReadObject() {
		// A reference is always 8 bytes: a type id, then an index.
		this.EnsureBytes(8);
		int typeId = this.ReadInt();
		int index = this.ReadInt();
		if (typeId == this.NullMarker) {
			return null;
		}
		// The unsigned comparison also rejects negative indices.
		if ((uint)index >= (uint)this.objects.Count) {
			throw new CorruptDataException();
		}
		ObjectReference reference = this.objects[index];
		// The stored type id must equal the registered one, otherwise the data and the
		// registrations disagree.
		if (typeId != reference.TypeId) {
			throw new CorruptDataException();
		}
		return reference.Value;
	}
	public void CloseRecord<T>(T recordId) where T : IConvertible {
		// Unread bytes are skipped so the stream lands on the parent's next child.
		if (this.current.Remaining > 0) {
			this.SkipRecord(this.current);
		}
		this.openRecords.RemoveAt(this.openRecords.Count - 1);
		this.current = ((this.openRecords.Count > 0) ? this.openRecords[this.openRecords.Count - 1] : null);
	}
	private bool HasMoreRecords() {
		// Inside a record, another child needs room for a full header.
		if (this.current != null) {
			return this.current.CanReadHeader();
		}
		long remaining = this.reader.BaseStream.Length - this.reader.BaseStream.Position;
		return remaining >= RecordBase.MinRecordSize;
	}
	private void EnsureBytes(int count) {
		if (!this.HasBytes(count)) {
			throw new CorruptDataException();
		}
	}
	private bool HasBytes(int count) {
		return this.current.HasBytes(count);
	}
	private void SkipRecord(StoredRecord record) {
		foreach (StoredRecord open in this.openRecords) {
			// The skipped record is excluded because ConsumeRemaining zeroes its own count.
			if (open != record) {
				open.Skip(record.Remaining);
			}
		}

		record.ConsumeRemaining(this.reader);
	}
}
}
