// Runs the Dalmelix backend stand-in (Server) until killed.
//   dotnet run --project stubs/DalmelixServer -- [port (default 5080)] [files folder]
using System;
using System.Threading;

namespace DalmelixServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
			string folder = args.Length > 1 ? args[1] : null;
			port = new Server().Start(port, folder);
			Console.WriteLine("DalmelixServer listening on http://127.0.0.1:" + port + "/" + (folder != null ? " serving " + folder : string.Empty));
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
