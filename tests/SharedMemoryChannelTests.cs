/*
 * Runs a server and a client over one named shared-memory channel for two rounds. The server
 * writes a mixed message and the client, on its own thread, replies; each side checks what it
 * received.
 */
using System;
using System.Threading;
using App.Core;
using Xunit;

public class SharedMemoryChannelTests
{
	[Fact]
	public void ServerAndClientExchangeMessagesTwice()
	{
		// A fresh name per run keeps concurrent runs from sharing one channel.
		string name = "channel" + Guid.NewGuid().ToString("N");
		object[] message = { "text", true, -1, 2u, 3L, 1.5f, null, new byte[] { 1, 2, 3 }, "end" };
		object[][] received = new object[2][];
		using (SharedMemoryChannel server = new SharedMemoryChannel(SharedMemoryChannel.ChannelRole.Server, name))
		using (SharedMemoryChannel client = new SharedMemoryChannel(SharedMemoryChannel.ChannelRole.Client, name))
		{
			Thread thread = new Thread(() =>
			{
				// The client calls Stop before Read and Start before Write, mirroring the server's
				// order.
				for (int round = 0; round < 2; round++)
				{
					client.Stop();
					received[round] = client.Read();
					client.Start();
					client.Write("reply", 2.5, round);
				}
			});
			thread.Start();
			for (int round = 0; round < 2; round++)
			{
				server.Start();
				server.Write(message);
				server.Stop();
				// The reply's double 2.5 is expected back as null, while the string and int round
				// trip.
				Assert.Equal(new object[] { "reply", null, round }, server.Read());
			}
			thread.Join();
		}
		Assert.Equal(message, received[0]);
		Assert.Equal(message, received[1]);
	}
}
