/*
 * Two processes exchange messages through a named memory-mapped file, guarded by a named mutex
 * derived from the same name. The mapped region starts with one state byte, then a four-byte
 * payload length, then the payload; Send and Receive rewrite that header each time, so the region
 * holds only one message at once. The state byte records which side wrote or read last, and Start
 * and Stop poll it until the other side reaches the expected state or Timeout passes. Write and
 * Read layer a count-prefixed list of tagged values on top of Send and Receive.
 */
namespace App.Core
{
	#region

	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.IO.MemoryMappedFiles;
	using System.Threading;
	using MoreLinq;

	#endregion

	public sealed class SharedMemoryChannel : IDisposable, IChannel
	{
		public enum ChannelRole
		{
			Server,
			Client
		}

		/// <summary>
		/// Stored in the first mapped byte by numeric value: a client send leaves ServerRead, a
		/// server send ServerWritten, a client receive ClientRead and a server receive
		/// ClientWritten.
		/// </summary>
		private enum ChannelState
		{
			Empty,
			ServerWritten,
			ClientRead,
			ServerRead,
			ClientWritten
		}

		/// <summary>
		/// A tag byte precedes each value, and a byte array's length follows its tag. The tags are
		/// written as these numbers (Null = 0 through Bytes = 7), so reordering breaks the wire format.
		/// </summary>
		private enum ValueTag
		{
			Null,
			String,
			Bool,
			Int,
			UInt,
			Long,
			Float,
			Bytes
		}

		/// <summary>
		/// A payload plus the five header bytes must fit within the mapped size.
		/// </summary>
		public const int DefaultSize = BaseSize + 1024;

		public const int BaseSize = 262144;

		private readonly ChannelRole role;

		private readonly MemoryMappedFile memoryMappedFile;

		private readonly MemoryMappedViewStream viewStream;

		private readonly Mutex mutex;
		/// <summary>
		/// Three seconds by default; it bounds both the mutex wait and the polling in Start and
		/// Stop.
		/// </summary>
		private TimeSpan timeout = new TimeSpan(0, 0, 3);

		public SharedMemoryChannel(ChannelRole channelRole, string name, int size = DefaultSize)
		{
			role = channelRole;

			if (role == ChannelRole.Server)
			{
				// Only the server may create the mapping; the client opens an existing one, so the
				// client constructor throws unless the server side already exists.
				memoryMappedFile = MemoryMappedFile.CreateOrOpen(name, size, MemoryMappedFileAccess.ReadWrite);
			}
			else
			{
				memoryMappedFile = MemoryMappedFile.OpenExisting(name, MemoryMappedFileRights.ReadWrite);
			}

			viewStream = memoryMappedFile.CreateViewStream();
			// Both sides derive the same mutex name, so the shared name alone pairs them.
			mutex = new Mutex(false, name + "_Mutex");
		}

		public void Dispose()
		{
			mutex.Dispose();
			viewStream.Dispose();
			memoryMappedFile.Dispose();
		}

		public void Start()
		{
			// Polls without pausing, and each poll takes the mutex inside State; it returns once
			// IsConnected holds and throws once Timeout has passed.
			var startTime = DateTime.Now;

			while (DateTime.Now < startTime + Timeout)
			{
				if (IsConnected)
				{
					return;
				}
			}

			throw new Exception("Connection has been lost");
		}

		public void Stop()
		{
			var startTime = DateTime.Now;

			// Waits for IsReady, meaning the other side has sent a message addressed to this one.
			while (DateTime.Now < startTime + Timeout)
			{
				if (IsReady)
				{
					return;
				}
			}

			throw new Exception("Connection has been lost");
		}

		public void Write(params object[] values)
		{
			var memoryStream = new MemoryStream();

			var writer = new BinaryWriter(memoryStream);

			// Message body: an Int32 count followed by one tagged value per item.
			writer.Write(values.Length);

			values.ForEach(delegate(object value) { WriteValue(value, writer); });

			Send(memoryStream.ToArray());
		}

		public object[] Read(string name = "")
		{
			// Receive returns whatever payload is currently mapped, whatever the state byte says;
			// Stop is what waits for a fresh message.
			var binaryReader = new BinaryReader(new MemoryStream(Receive()));

			var count = binaryReader.ReadInt32();

			var list = new List<object>();

			for (var i = 0; i < count; i++)
			{
				list.Add(ReadValue(binaryReader));
			}

			return list.ToArray();
		}

		public void Send(byte[] data)
		{
			using (AcquireLock())
			{
				viewStream.Position = 0L;

				// The state is written first at offset 0, so the length lands at offset 1 and the
				// data at offset 5.
				WriteState(role == ChannelRole.Client ? ChannelState.ServerRead : ChannelState.ServerWritten);
				WriteLength(data.Length);
				viewStream.Write(data, 0, data.Length);
			}
		}

		public byte[] Receive()
		{
			using (AcquireLock())
			{
				viewStream.Position = 0L;
				// Skips the state byte.
				viewStream.ReadByte();
				var length = ReadLength();
				var array = new byte[length];
				viewStream.Read(array, 0, length);
				// Rewinds so WriteState overwrites only the state byte at offset 0, leaving length
				// and payload in place.
				viewStream.Position = 0L;

				WriteState(role == ChannelRole.Client ? ChannelState.ClientRead : ChannelState.ClientWritten);
				return array;
			}
		}

		public bool IsOpen()
		{
			return !memoryMappedFile.SafeMemoryMappedFileHandle.IsInvalid;
		}

		private bool IsServerConnected
		{
			get
			{
				var state = State;

				// Empty counts as connected so the first exchange is not blocked; otherwise the
				// server counts as connected only after its own Receive has set ClientWritten.
				if (state != ChannelState.Empty)
				{
					return state == ChannelState.ClientWritten;
				}

				return true;
			}
		}

		private bool IsClientConnected
		{
			get
			{
				var state = State;

				// Empty counts as connected; otherwise the client counts as connected only after
				// its own Receive has set ClientRead.
				if (state != ChannelState.Empty)
				{
					return state == ChannelState.ClientRead;
				}

				return true;
			}
		}

		private bool IsServerReady
		{
			// True after a client send, when a message is waiting for the server.
			get { return State == ChannelState.ServerRead; }
		}

		private bool IsClientReady
		{
			// True after a server send, when a message is waiting for the client.
			get { return State == ChannelState.ServerWritten; }
		}

		public TimeSpan Timeout { get => timeout; set => timeout = value; }

		private ChannelState State
		{
			get
			{
				using (AcquireLock())
				{
					// Every read moves viewStream.Position, which is why Send and Receive reset it
					// to 0 before use.
					viewStream.Position = 0L;
					return (ChannelState)viewStream.ReadByte();
				}
			}
		}

		public bool IsConnected
		{
			get { return role == ChannelRole.Client ? IsClientConnected : IsServerConnected; }
		}

		public bool IsReady
		{
			get { return role == ChannelRole.Client ? IsClientReady : IsServerReady; }
		}

		private void WriteValue(object value, BinaryWriter writer)
		{
			if (value is string)
			{
				WriteString((string)value, writer);
			}
			else if (value is bool)
			{
				WriteBool((bool)value, writer);
			}
			else if (value is int)
			{
				WriteInt((int)value, writer);
			}
			else if (value is uint)
			{
				WriteUInt((uint)value, writer);
			}
			else if (value is long)
			{
				WriteLong((long)value, writer);
			}
			else if (value is float)
			{
				WriteFloat((float)value, writer);
			}
			else if (value is byte[])
			{
				WriteBytes((byte[])value, writer);
			}
			else
			{
				// Null and any unsupported type are written as a bare Null tag and read back as
				// null.
				writer.Write((byte)ValueTag.Null);
			}
		}

		private object ReadValue(BinaryReader reader)
		{
			var tag = (ValueTag)reader.ReadByte();

			switch (tag)
			{
				case ValueTag.String:
					// BinaryWriter writes strings with a length prefix, which ReadString consumes.
					return reader.ReadString();

				case ValueTag.Bool:
					return reader.ReadBoolean();

				case ValueTag.Int:
					return reader.ReadInt32();

				case ValueTag.UInt:
					return reader.ReadUInt32();

				case ValueTag.Long:
					return reader.ReadInt64();

				case ValueTag.Float:
					return reader.ReadSingle();

				case ValueTag.Bytes:
					// The Int32 length comes first, then that many bytes, or fewer if the data
					// ends early.
					return reader.ReadBytes(reader.ReadInt32());

				default:
					// Null and unknown tags return null without consuming any more bytes.
					return null;
			}
		}

		private void WriteString(string value, BinaryWriter writer)
		{
			writer.Write((byte)ValueTag.String);
			writer.Write(value);
		}

		private void WriteBool(bool value, BinaryWriter writer)
		{
			writer.Write((byte)ValueTag.Bool);
			writer.Write(value);
		}

		private void WriteInt(int value, BinaryWriter writer)
		{
			writer.Write((byte)ValueTag.Int);
			writer.Write(value);
		}

		private void WriteUInt(uint value, BinaryWriter writer)
		{
			writer.Write((byte)ValueTag.UInt);
			writer.Write(value);
		}

		private void WriteLong(long value, BinaryWriter writer)
		{
			writer.Write((byte)ValueTag.Long);
			writer.Write(value);
		}

		private void WriteFloat(float value, BinaryWriter writer)
		{
			writer.Write((byte)ValueTag.Float);
			writer.Write(value);
		}

		private void WriteState<T>(T value) where T : IConvertible
		{
			// An enum converts to its underlying number, so the byte written is the state's
			// position in ChannelState.
			var b = value.ToByte(CultureInfo.CurrentCulture);
			viewStream.WriteByte(b);
		}

		private void WriteShort(int value)
		{
			// Low byte first: 300 is written as 44 then 1, and ReadShort reverses this.
			viewStream.WriteByte((byte)(value % 256));
			viewStream.WriteByte((byte)(value / 256));
		}

		private void WriteLength(int value)
		{
			// BitConverter uses the machine's byte order, which both processes share because the
			// mapping is local to one machine.
			var bytes = BitConverter.GetBytes(value);
			viewStream.Write(bytes, 0, 4);
		}

		private void WriteBytes(byte[] value, BinaryWriter writer)
		{
			writer.Write((byte)ValueTag.Bytes);
			writer.Write(value.Length);
			writer.Write(value);
		}

		private int ReadShort()
		{
			var low = viewStream.ReadByte();
			var high = viewStream.ReadByte();

			return low + (high * 256);
		}

		private int ReadLength()
		{
			var buffer = new byte[4];
			viewStream.Read(buffer, 0, 4);
			return BitConverter.ToInt32(buffer, 0);
		}

		private MutexLock AcquireLock()
		{
			return new MutexLock(mutex, Timeout);
		}

		/// <summary>
		/// Waits for the mutex in its constructor for up to the timeout and throws if it is not
		/// acquired; Dispose releases it, so each lock is held only inside a using block on the
		/// thread that took it.
		/// </summary>
		private sealed class MutexLock : IDisposable
		{
			private readonly Mutex mutex;

			public MutexLock(Mutex lockMutex, TimeSpan timeout)
			{
				mutex = lockMutex;

				if (!mutex.WaitOne((int)timeout.TotalMilliseconds))
				{
					throw new Exception("Connection has been lost");
				}
			}

			public void Dispose()
			{
				mutex.ReleaseMutex();
			}
		}
	}
}
