/*
 * Builds records in memory and writes them to the stream once the outermost record ends.
 * BeginRecord creates a RecordWriter, attaches it as a child of the current one and pushes it;
 * values go into current; EndRecord pops. Registered objects get consecutive indices in
 * registration order, and WriteObjectRef stores the type id and index as a pair. The reader
 * resolves these pairs by index.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

namespace App.Core
{
	public sealed class BinarySettingsWriter : SerializerBase
	{
		private struct ObjectHandle
		{
			public int TypeId;

			public int Index;

			public ObjectHandle(int typeId, int index)
			{
				this.TypeId = typeId;
				this.Index = index;
			}
		}

		private BinaryWriter writer;

		private RecordWriter current;

		private List<RecordWriter> openRecords = new List<RecordWriter>();

		/// <summary>
		/// Keyed by the object itself; registering the same object twice makes Dictionary.Add
		/// throw.
		/// </summary>
		private Dictionary<object, ObjectHandle> objects = new Dictionary<object, ObjectHandle>();

		public BinarySettingsWriter(Stream stream)
		{
			this.writer = new BinaryWriter(stream);
		}

		public void RegisterObject<T>(object value, T typeId) where T : IConvertible
		{
			// The index equals the number of objects registered before this one: 0, 1, 2 and so
			// on.
			int count = this.objects.Count;
			this.objects.Add(value, new ObjectHandle(typeId.ToInt32(CultureInfo.CurrentCulture), count));
		}

		public void BeginRecord<T>(T recordId) where T : IConvertible
		{
			RecordWriter record = new RecordWriter(recordId.ToInt32(CultureInfo.CurrentCulture));
			if (this.current != null)
			{
				// Nesting is recorded on the parent, so the whole tree is emitted when the
				// outermost record ends.
				this.current.AddChild(record);
			}
			this.openRecords.Add(record);
			this.current = record;
		}

		public void WriteValue(object value)
		{
			if (value is bool)
			{
				this.WriteBool((bool)value);
				return;
			}
			// Ints and enums fall through to the single WriteInt at the end, mirroring the
			// reader's enum-as-int rule.
			if (!(value is int) && !(value is Enum))
			{
				if (value is uint)
				{
					this.WriteUInt((uint)value);
					return;
				}
				if (value is long)
				{
					this.WriteLong((long)value);
					return;
				}
				if (value is float)
				{
					this.WriteFloat((float)value);
					return;
				}
				if (value is string)
				{
					this.WriteString((string)value);
					return;
				}
				if (value is Float2Value)
				{
					this.WriteFloat2((Float2Value)value);
					return;
				}
				if (value is Float3Value)
				{
					this.WriteFloat3((Float3Value)value);
					return;
				}
				if (value is DateTime)
				{
					this.WriteDateTime((DateTime)value);
					return;
				}
				if (value is Color)
				{
					this.WriteColor((Color)value);
					return;
				}
				if (value is PackedColor)
				{
					this.WriteHsvColor((PackedColor)value);
					return;
				}
				if (value is Font)
				{
					this.WriteFont((Font)value);
					return;
				}
				if (value is Guid)
				{
					this.WriteGuid((Guid)value);
					return;
				}
				if (value is byte[])
				{
					// Count first, so ReadValue knows how many bytes to read back.
					this.WriteInt(((byte[])value).Length);
					this.WriteBytes((byte[])value);
				}
				// Null and unlisted types write nothing.
				return;
			}
			this.WriteInt((int)value);
		}

		public void WriteBool(bool value)
		{
			this.current.WriteBool(value);
		}

		public void WriteInt(int value)
		{
			this.current.WriteInt(value);
		}

		public void WriteUInt(uint value)
		{
			this.current.WriteUInt(value);
		}

		public void WriteLong(long value)
		{
			this.current.WriteLong(value);
		}

		public void WriteFloat(float value)
		{
			this.current.WriteFloat(value);
		}

		public void WriteString(string value)
		{
			this.current.WriteString(value);
		}

		public void WriteFloat2(Float2Value value)
		{
			this.current.WriteFloat(value.X);
			this.current.WriteFloat(value.Y);
		}

		public void WriteFloat3(Float3Value value)
		{
			this.current.WriteFloat(value.X);
			this.current.WriteFloat(value.Y);
			this.current.WriteFloat(value.Z);
		}

		public void WriteDateTime(DateTime value)
		{
			long fileTimeUtc = value.ToFileTimeUtc();
			// The masked low half may become negative as an int; the reader reinterprets it as
			// unsigned. For example, 0x1FFFFFFFF gives low -1 and high 1.
			int low = (int)(fileTimeUtc & 0xFFFFFFFFL);
			int high = (int)(fileTimeUtc >> 32);
			this.current.WriteInt(low);
			this.current.WriteInt(high);
		}

		public void WriteColor(Color value)
		{
			bool isNamedColor = value.IsNamedColor;
			this.WriteBool(isNamedColor);
			if (isNamedColor)
			{
				this.WriteString(value.Name);
				return;
			}
			this.WriteInt(value.ToArgb());
		}

		public void WriteHsvColor(PackedColor value)
		{
			this.WriteColor(value.ToColor());
		}

		public void WriteFont(Font value)
		{
			this.WriteString(value.Name);
			this.WriteFloat(value.Size);
		}

		public void WriteGuid(Guid value)
		{
			this.current.WriteBytes(value.ToByteArray());
		}

		public void WriteBytes(byte[] value)
		{
			this.current.WriteBytes(value);
		}

		public void WriteObjectRef(object value)
		{
			if (value != null)
			{
				// An object that was never registered makes the dictionary indexer throw
				// KeyNotFoundException.
				ObjectHandle handle = this.objects[value];
				this.current.WriteInt(handle.TypeId);
				this.current.WriteInt(handle.Index);
				return;
			}
			// Null still takes 8 bytes, the marker plus a zero index, so the layout has a fixed
			// size.
			this.current.WriteInt(this.NullMarker);
			this.current.WriteInt(0);
		}

		public void Flush()
		{
			this.current.Flush();
		}

		public void EndRecord<T>(T recordId) where T : IConvertible
		{
			this.current.End();
			// Only the outermost record writes to the stream; nested ones are already attached to
			// their parent.
			if (this.openRecords.Count == 1)
			{
				this.current.WriteTo(this.writer);
			}
			this.openRecords.RemoveAt(this.openRecords.Count - 1);
			this.current = ((this.openRecords.Count > 0) ? this.openRecords[this.openRecords.Count - 1] : null);
		}
	}
}
