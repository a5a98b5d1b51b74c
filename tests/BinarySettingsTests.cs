/*
 * Tests the binary settings format by writing into a MemoryStream, rewinding it and reading it
 * back. They cover SettingsObject round trips, fallbacks for missing records, nested records
 * carrying each value type, object references, and both SeekRecord modes. They also expect
 * CorruptDataException for bad, truncated or over-read data.
 */
using System;
using System.Drawing;
using System.IO;
using App.Core;
using Xunit;

public class BinarySettingsTests
{
	private enum Kind
	{
		First,
		Second
	}

	private class Sample : SettingsObject
	{
		[SettingName("Name")]
		public string Name { get; set; }

		[SettingName("Count")]
		public int Count { get; set; }

		[SettingName("Scale"), FallbackValue(2f)]
		public float Scale { get; set; }

		/// <summary>
		/// The round-trip test expects Cache to keep the reader-side value 1, not the written 9.
		/// </summary>
		[NonPersistent]
		public int Cache { get; set; }
	}

	/// <summary>
	/// Rewinding is needed because writing leaves the position at the stream's end, where the
	/// reader would find no records.
	/// </summary>
	private static BinarySettingsReader Write(Action<BinarySettingsWriter> write)
	{
		MemoryStream stream = new MemoryStream();
		write(new BinarySettingsWriter(stream));
		stream.Position = 0;
		return new BinarySettingsReader(stream);
	}

	[Fact]
	public void SettingsObjectRoundTripsItsPersistentProperties()
	{
		BinarySettingsReader reader = Write(writer => new Sample { Name = "a", Count = 3, Scale = 4f, Cache = 9 }.Handle(writer));
		Sample loaded = new Sample { Cache = 1 };
		loaded.Apply(reader);
		Assert.Equal("a", loaded.Name);
		Assert.Equal(3, loaded.Count);
		Assert.Equal(4f, loaded.Scale);
		Assert.Equal(1, loaded.Cache);
	}

	[Fact]
	public void SettingsObjectMissingRecordsApplyFallbackOrKeepValue()
	{
		// Only Count is written, under the id KeyHash.Hash gives its setting name. Name has no
		// fallback and keeps "kept". Scale takes its FallbackValue 2 instead of keeping 9.
		BinarySettingsReader reader = Write(writer =>
		{
			using (RecordScope.BeginWrite(writer, KeyHash.Hash("Count")))
			{
				writer.WriteInt(7);
			}
		});
		Sample loaded = new Sample { Name = "kept", Scale = 9f };
		loaded.Apply(reader);
		Assert.Equal("kept", loaded.Name);
		Assert.Equal(7, loaded.Count);
		Assert.Equal(2f, loaded.Scale);
	}

	[Fact]
	public void NestedRecordsRoundTripEveryValueType()
	{
		object owner = new object();
		object[] values =
		{
			true, 7, 8u, 9L, 1.5f, "text", new Float2Value(1, 2), new Float3Value(1, 2, 3),
			new DateTime(2026, 12, 14, 1, 2, 3, DateTimeKind.Utc), Color.Red, Color.FromArgb(40, 10, 20, 30),
			new PackedColor(0.2f, 0.4f, 0.6f), new Font(FontFamily.GenericSansSerif, 12f), new byte[] { 4, 5 }, Guid.NewGuid()
		};
		BinarySettingsReader reader = Write(writer =>
		{
			// The writer and the reader register owner under the same id 5, so the reference read
			// back resolves to the same instance.
			writer.RegisterObject(owner, 5);
			using (RecordScope.BeginWrite(writer, 1))
			{
				using (RecordScope.BeginWrite(writer, 2))
				{
					foreach (object value in values)
					{
						writer.WriteValue(value);
					}
					writer.WriteValue(Kind.Second);
					writer.WriteBytes(new byte[] { 1, 2, 3 });
				}
				writer.WriteObjectRef(owner);
				writer.WriteObjectRef(null);
			}
		});
		reader.RegisterObject(owner, 5);
		using (RecordScope.BeginRead(reader, 1))
		{
			using (RecordScope.BeginRead(reader, 2))
			{
				foreach (object value in values)
				{
					Assert.Equal(value, reader.ReadValue(value.GetType()));
				}
				// An enum is expected back as its underlying int, not as a Kind.
				Assert.Equal((int)Kind.Second, reader.ReadValue(typeof(Kind)));
				Assert.Equal(new byte[] { 1, 2, 3 }, reader.ReadBytes(3));
				// Record 2 has no data left, and the test expects the given default 4 rather than
				// an exception.
				Assert.Equal(4, reader.ReadIntOrDefault(4));
			}
			Assert.Same(owner, reader.ReadObject());
			Assert.Null(reader.ReadObject());
			// Record 1 is exhausted after the two references, so the default true comes back.
			Assert.True(reader.ReadBoolOrDefault(true));
		}
	}

	[Fact]
	public void SeekRecordStrictThrowsAndOptionalRewinds()
	{
		BinarySettingsReader reader = Write(writer =>
		{
			using (RecordScope.BeginWrite(writer, 1))
			{
				writer.WriteInt(10);
			}
			using (RecordScope.BeginWrite(writer, 2))
			{
				writer.WriteInt(20);
			}
		});
		// The optional miss must leave record 2 still reachable, or the next seek would fail.
		Assert.False(reader.SeekRecord(3, ReadMode.Optional));
		Assert.True(reader.SeekRecord(2));
		Assert.Equal(20, reader.ReadInt());
		reader.CloseRecord(2);
		// Record 1 lies before the current position, and a strict seek for it is expected to throw
		// rather than go back.
		Assert.Throws<CorruptDataException>(() => reader.SeekRecord(1, ReadMode.Strict));
	}

	[Fact]
	public void BadOrShortDataThrowsCorruptDataException()
	{
		// A block of zero bytes the size of a header is expected to be rejected when a record is
		// sought.
		Assert.Throws<CorruptDataException>(() => new BinarySettingsReader(new MemoryStream(new byte[12])).SeekRecord(1));

		MemoryStream stream = new MemoryStream();
		BinarySettingsWriter writer = new BinarySettingsWriter(stream);
		// Calls BeginRecord and EndRecord directly rather than through RecordScope. Record 1 holds
		// record 2 and then one more int.
		writer.BeginRecord(1);
		writer.BeginRecord(2);
		writer.WriteInt(1);
		writer.EndRecord(2);
		writer.WriteInt(2);
		writer.EndRecord(1);
		byte[] data = stream.ToArray();
		// Dropping the last byte leaves less data than record 1's header declares.
		BinarySettingsReader truncated = new BinarySettingsReader(new MemoryStream(data, 0, data.Length - 1));
		Assert.Throws<CorruptDataException>(() => truncated.SeekRecord(1));

		BinarySettingsReader reader = new BinarySettingsReader(new MemoryStream(data));
		reader.SeekRecord(1);
		reader.SeekRecord(2);
		reader.ReadInt();
		// Record 2 holds a single int, so a second read must throw rather than run on into record
		// 1's trailing int.
		Assert.Throws<CorruptDataException>(() => reader.ReadInt());
	}

	[Fact]
	public void ObjectReferenceWithAnotherTypeIdThrows()
	{
		object owner = new object();
		BinarySettingsReader reader = Write(writer =>
		{
			writer.RegisterObject(owner, 1);
			using (RecordScope.BeginWrite(writer, 1))
			{
				writer.WriteObjectRef(owner);
			}
		});
		// The reader registers owner under id 2 while the writer used id 1, and the mismatch must
		// throw.
		reader.RegisterObject(owner, 2);
		reader.SeekRecord(1);
		Assert.Throws<CorruptDataException>(() => reader.ReadObject());
	}
}
