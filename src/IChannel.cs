/*
 * Contract for a message channel. Write sends its values as one message, and Read returns the
 * values of a received one.
 */
namespace App.Core
{
	public interface IChannel
	{
		void Start();

		void Stop();

		void Write(params object[] values);

		object[] Read(string name = "");
	}
}
