/*
 * Declares an empty public class whose only member is a parameterless constructor.
 */
using System.Net.Sockets;

namespace ManagedRemoting
{
	public class RemotingEntry
	{
		public RemotingEntry()
		{
		}
	}
}
