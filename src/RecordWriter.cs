using System.IO;

namespace App.Core
{
	/// <summary>
	/// A record being written: a 12-byte header (signature, id, payload length), then the payload.
	/// The payload is kept in memory until the record ends, since the header needs its length.
	/// </summary>
	internal sealed class RecordWriter : RecordBase
	{
		private MemoryStream payload = new MemoryStream();

		private BinaryWriter writer;

		private RecordWriter parent;

		public RecordWriter(int id) : base(id)
		{
			this.writer = new BinaryWriter(this.payload);
		}

		/// <summary>
		/// Begins child inside this record. Nothing is written here while the child is open, so
		/// appending it when it ends puts it where it was begun.
		/// </summary>
		public void AddChild(RecordWriter child)
		{
			child.parent = this;
		}

		public void WriteBool(bool value)
		{
			this.writer.Write(value);
		}

		public void WriteInt(int value)
		{
			this.writer.Write(value);
		}

		public void WriteUInt(uint value)
		{
			this.writer.Write(value);
		}

		public void WriteLong(long value)
		{
			this.writer.Write(value);
		}

		public void WriteFloat(float value)
		{
			this.writer.Write(value);
		}

		/// <summary>
		/// The byte count of the length-prefixed string comes first, as ReadString expects.
		/// </summary>
		public void WriteString(string value)
		{
			MemoryStream text = new MemoryStream();
			new BinaryWriter(text).Write(value);
			this.writer.Write((int)text.Length);
			this.writer.Write(text.ToArray());
		}

		public void WriteBytes(byte[] value)
		{
			this.writer.Write(value);
		}

		public void Flush()
		{
			this.writer.Flush();
		}

		/// <summary>
		/// Ends the record. A nested one hands its header and payload to its parent.
		/// </summary>
		public void End()
		{
			this.Flush();
			this.RemainingBytes = (int)this.payload.Length;
			if (this.parent != null)
			{
				this.WriteTo(this.parent.writer);
			}
		}

		public void WriteTo(BinaryWriter output)
		{
			output.Write(RecordBase.Signature);
			output.Write(this.RecordId);
			output.Write(this.RemainingBytes);
			output.Write(this.payload.ToArray());
			output.Flush();
		}
	}
}
