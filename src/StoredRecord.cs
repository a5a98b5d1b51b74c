/*
 * Reader-side record header plus a countdown of unread body bytes, decremented by the reader as it
 * consumes data. Mark and Restore keep a single saved count, giving one level of rewind.
 */
using System.IO;

namespace App.Core
{
	internal sealed class StoredRecord : RecordBase
	{
		private int savedRemaining;

		private StoredRecord(int id) : base(id)
		{
		}

		public static StoredRecord Read(BinaryReader reader)
		{
			int signature = reader.ReadInt32();
			// A wrong signature or a length outside the rest of the stream returns null, which
			// callers treat as corrupt.
			if (signature != RecordBase.Signature)
			{
				return null;
			}
			int id = reader.ReadInt32();
			int remaining = reader.ReadInt32();
			if (remaining < 0 || remaining > reader.BaseStream.Length - reader.BaseStream.Position)
			{
				return null;
			}
			return new StoredRecord(id)
			{
				RemainingBytes = remaining
			};
		}

		public bool CanReadHeader()
		{
			return this.RemainingBytes >= RecordBase.MinRecordSize;
		}

		public bool HasBytes(int count)
		{
			// Negative counts are rejected, so a bad length prefix cannot pass the check.
			return count >= 0 && this.RemainingBytes >= count;
		}

		public void SkipHeader()
		{
			this.RemainingBytes -= RecordBase.MinRecordSize;
		}

		public void Skip(int count)
		{
			this.RemainingBytes -= count;
		}

		public void ConsumeRemaining(BinaryReader reader)
		{
			reader.ReadBytes(this.RemainingBytes);
			this.RemainingBytes = 0;
		}

		public void Mark()
		{
			this.savedRemaining = this.RemainingBytes;
		}

		public void Restore()
		{
			this.RemainingBytes = this.savedRemaining;
			this.savedRemaining = 0;
		}
	}
}
