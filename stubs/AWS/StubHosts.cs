// Stand-in plumbing of the AWS stand-in (not part of the real SDK): there is no network here. The
// STUB_HOSTS setting ("host=127.0.0.1:port,host2=127.0.0.1:port2") sends an outside host to this
// machine over plain HTTP; a request to any other host fails as when offline.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Amazon.Runtime
{
	internal static class StubHosts
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		/// <summary>The loopback address the setting gives the host, or null.</summary>
		internal static string Target(string host)
		{
			string setting = Environment.GetEnvironmentVariable("STUB_HOSTS") ?? string.Empty;
			foreach (var entry in setting.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = entry.IndexOf('=');
				if (eq > 0 && string.Equals(entry.Substring(0, eq).Trim(), host, StringComparison.OrdinalIgnoreCase))
					return entry.Substring(eq + 1).Trim();
			}
			return null;
		}

		internal static Task<HttpResponseMessage> SendAsync(HttpRequestMessage message)
		{
			string target = Target(message.RequestUri.Host);
			if (target == null)
				throw new HttpRequestException("No network: " + message.RequestUri.Host + " is not mapped by STUB_HOSTS (offline)");
			message.RequestUri = new Uri("http://" + target + message.RequestUri.PathAndQuery);
			return client.SendAsync(message);
		}
	}
}
