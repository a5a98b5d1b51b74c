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
		public void method_0(RecordWriter child)
		{
			child.parent = this;
		}

		public void method_1(bool value)
		{
			this.writer.Write(value);
		}

		public void method_2(int value)
		{
			this.writer.Write(value);
		}

		public void method_3(uint value)
		{
			this.writer.Write(value);
		}

		public void method_4(long value)
		{
			this.writer.Write(value);
		}

		public void method_5(float value)
		{
			this.writer.Write(value);
		}

		/// <summary>
		/// The byte count of the length-prefixed string comes first, as ReadString expects.
		/// </summary>
		public void method_6(string value)
		{
			MemoryStream text = new MemoryStream();
			new BinaryWriter(text).Write(value);
			this.writer.Write((int)text.Length);
			this.writer.Write(text.ToArray());
		}

		public void method_7(byte[] value)
		{
			this.writer.Write(value);
		}

		public void method_8()
		{
			this.writer.Flush();
		}

		/// <summary>
		/// Ends the record. A nested one hands its header and payload to its parent.
		/// </summary>
		public void method_9()
		{
			this.method_8();
			this.RemainingBytes = (int)this.payload.Length;
			if (this.parent != null)
			{
				this.method_10(this.parent.writer);
			}
		}

		public void method_10(BinaryWriter output)
		{
			output.Write(RecordBase.Signature);
			output.Write(this.RecordId);
			output.Write(this.RemainingBytes);
			output.Write(this.payload.ToArray());
			output.Flush();
		}
	}
}
