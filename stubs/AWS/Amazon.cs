// Stand-in for the AWS SDK for Unity's core (namespaces Amazon, Amazon.Util, Amazon.Runtime): regions,
// the Unity initializer (the answers of background HTTP calls come back on the Unity frame loop, through
// the Unity stand-in's queue), logging settings, credentials, service results and exceptions.
using System;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;

namespace Amazon
{
	public class RegionEndpoint
	{
		public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");

		public string SystemName { get; private set; }

		RegionEndpoint(string systemName)
		{
			SystemName = systemName;
		}

		public override string ToString()
		{
			return SystemName;
		}
	}

	public static class UnityInitializer
	{
		static UnityMainThreadDispatcher dispatcher;

		/// <summary>Adds the SDK's dispatcher to the game's object: answers are handed to the frame loop
		/// while it lives.</summary>
		public static void AttachToGameObject(GameObject gameObject)
		{
			if (dispatcher == null)
				dispatcher = gameObject.AddComponent<UnityMainThreadDispatcher>();
		}

		static UnityMainThreadDispatcher Dispatcher
		{
			get
			{
				if (dispatcher == null)
				{
					Debug.LogWarning("[AWS] UnityInitializer.AttachToGameObject was not called: using a hidden dispatcher");
					var go = new GameObject("AWSDispatcher");
					go.hideFlags = HideFlags.HideInHierarchy;
					UnityEngine.Object.DontDestroyOnLoad(go);
					dispatcher = go.AddComponent<UnityMainThreadDispatcher>();
				}
				return dispatcher;
			}
		}

		/// <summary>Runs the action on the next frame, unless the dispatcher's object is gone by then.</summary>
		internal static void Post(Action action)
		{
			var target = Dispatcher;
			EngineLoop.Post(() => { if (target != null) action(); });
		}

		/// <summary>Runs the work on another thread; what it returns runs on the frame loop (the loop waits
		/// for it while the request is in flight).</summary>
		internal static void Run(Func<Task<Action>> work)
		{
			var target = Dispatcher;
			EngineLoop.BeginRequest();
			Task.Run(async () =>
			{
				Action answer;
				try
				{
					answer = await work();
				}
				catch (Exception e)
				{
					answer = () => Debug.LogException(e);
				}
				EngineLoop.EndRequest(() => { if (target != null) answer(); });
			});
		}
	}

	/// <summary>Marks the object the SDK runs on.</summary>
	internal class UnityMainThreadDispatcher : MonoBehaviour
	{
	}

	public enum LoggingOptions
	{
		None,
		UnityLogger,
	}

	public enum ResponseLoggingOption
	{
		Never,
		OnError,
		Always,
	}

	public enum LogMetricsFormatOption
	{
		Standard,
		JSON,
	}

	public static class AWSConfigs
	{
		public static readonly Util.LoggingConfig LoggingConfig = new Util.LoggingConfig();
	}
}

namespace Amazon.Util
{
	public class LoggingConfig
	{
		public LoggingOptions LogTo { get; set; }
		public ResponseLoggingOption LogResponses { get; set; }
		public bool LogMetrics { get; set; }
		public int LogResponsesSizeLimit { get; set; } = 1024;
		public LogMetricsFormatOption LogMetricsFormat { get; set; }

		/// <summary>Logs a service's response and timing as these settings ask.</summary>
		internal void Log(string service, string operation, bool failed, string response, double milliseconds)
		{
			if (LogTo != LoggingOptions.UnityLogger)
				return;
			if (LogResponses == ResponseLoggingOption.Always || (failed && LogResponses == ResponseLoggingOption.OnError))
			{
				if (response != null && response.Length > LogResponsesSizeLimit)
					response = response.Substring(0, LogResponsesSizeLimit);
				Debug.Log("[AWS " + service + "] " + operation + " response: " + response);
			}
			if (LogMetrics)
			{
				Debug.Log(LogMetricsFormat == LogMetricsFormatOption.JSON
					? "{\"service\":\"" + service + "\",\"operation\":\"" + operation + "\",\"elapsedMs\":" + (long)milliseconds + "}"
					: "[AWS " + service + "] " + operation + " took " + (long)milliseconds + " ms");
			}
		}
	}
}

namespace Amazon.Runtime
{
	public abstract class AWSCredentials
	{
	}

	public class AmazonServiceException : Exception
	{
		public HttpStatusCode StatusCode { get; private set; }

		public AmazonServiceException(string message, HttpStatusCode statusCode)
			: base(message)
		{
			StatusCode = statusCode;
		}
	}

	public class AmazonServiceResult<TRequest, TResponse>
	{
		public TResponse Response { get; private set; }
		public Exception Exception { get; private set; }

		internal AmazonServiceResult(TResponse response, Exception exception)
		{
			Response = response;
			Exception = exception;
		}
	}

	public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject);
}
