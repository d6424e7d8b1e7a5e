// Stand-in for the AWS SDK for Unity's AWS Lambda client (Amazon.Lambda, Amazon.Lambda.Model):
// InvokeAsync POSTs the payload over HTTP to the region's Lambda endpoint,
//   POST https://lambda.<region>.amazonaws.com/2015-03-31/functions/<FunctionName>/invocations
//   Content-Type: application/json, X-Amz-Invocation-Type: RequestResponse,
//   X-Amz-Cognito-Identity-Id: <the caller's Cognito identity id>, body = the payload,
// which the STUB_HOSTS setting sends to this machine (see StubHosts); a 2xx answer's body becomes the
// response payload, any other status an exception, and the result comes back on the frame loop.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using Amazon.CognitoIdentity;
using Amazon.Lambda.Model;
using Amazon.Runtime;

namespace Amazon.Lambda.Model
{
	public class InvokeRequest
	{
		public string FunctionName { get; set; }
		public string Payload { get; set; }
	}

	public class InvokeResponse
	{
		public MemoryStream Payload { get; set; }
	}
}

namespace Amazon.Lambda
{
	public interface IAmazonLambda
	{
		void InvokeAsync(InvokeRequest request, AmazonServiceCallback<InvokeRequest, InvokeResponse> callback);
	}

	public class AmazonLambdaClient : IAmazonLambda
	{
		readonly AWSCredentials credentials;
		readonly RegionEndpoint region;

		public AmazonLambdaClient(AWSCredentials credentials, RegionEndpoint region)
		{
			this.credentials = credentials;
			this.region = region;
		}

		public void InvokeAsync(InvokeRequest request, AmazonServiceCallback<InvokeRequest, InvokeResponse> callback)
		{
			Exception error = null;
			var cognito = credentials as CognitoAWSCredentials;
			string identityId = cognito != null ? cognito.GetIdentityId(out error) : null;
			if (error != null)
			{
				UnityInitializer.Post(() => callback(new AmazonServiceResult<InvokeRequest, InvokeResponse>(null, error)));
				return;
			}
			var url = new Uri("https://lambda." + region.SystemName + ".amazonaws.com/2015-03-31/functions/"
				+ Uri.EscapeDataString(request.FunctionName ?? string.Empty) + "/invocations");
			var message = new HttpRequestMessage(System.Net.Http.HttpMethod.Post, url)
			{
				Content = new StringContent(request.Payload ?? string.Empty, Encoding.UTF8, "application/json"),
			};
			message.Headers.Add("X-Amz-Invocation-Type", "RequestResponse");
			if (identityId != null)
				message.Headers.Add("X-Amz-Cognito-Identity-Id", identityId);
			UnityInitializer.Run(async () =>
			{
				var watch = Stopwatch.StartNew();
				InvokeResponse response = null;
				Exception failure = null;
				string body = null;
				try
				{
					using (var answer = await StubHosts.SendAsync(message))
					{
						body = await answer.Content.ReadAsStringAsync();
						if (answer.IsSuccessStatusCode)
						{
							response = new InvokeResponse { Payload = new MemoryStream(Encoding.UTF8.GetBytes(body)) };
						}
						else
						{
							failure = new AmazonServiceException("Lambda " + request.FunctionName + " answered " + (int)answer.StatusCode + ": " + body, answer.StatusCode);
						}
					}
				}
				catch (Exception e)
				{
					failure = new AmazonServiceException("Lambda " + request.FunctionName + " could not be reached: " + e.Message, HttpStatusCode.ServiceUnavailable);
				}
				double elapsed = watch.Elapsed.TotalMilliseconds;
				return () =>
				{
					AWSConfigs.LoggingConfig.Log("Lambda", "Invoke " + request.FunctionName, failure != null, failure != null ? failure.Message : body, elapsed);
					callback(new AmazonServiceResult<InvokeRequest, InvokeResponse>(response, failure));
				};
			});
		}
	}
}
