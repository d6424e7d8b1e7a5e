// Stand-in plumbing of the AWS stand-in (not part of the real SDK): there is no network here. The
// STUB_HOSTS setting ("host=127.0.0.1:port,host2=127.0.0.1:port2") sends an outside host to this
// machine over plain HTTP (the mapping of the WWW stand-in); a request to any other host fails as when offline.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Amazon.Runtime
{
	internal static class StubHosts
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		internal static Task<HttpResponseMessage> SendAsync(HttpRequestMessage message)
		{
			string target = UnityEngine.WWW.MapUrl(message.RequestUri);
			if (target == null)
				throw new HttpRequestException("No network: " + message.RequestUri.Host + " is not mapped by STUB_HOSTS (offline)");
			message.RequestUri = new Uri(target);
			return client.SendAsync(message);
		}
	}
}
