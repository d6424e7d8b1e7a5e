// Stand-in for the AWS SDK for Unity's Amazon Cognito credentials (Amazon.CognitoIdentity): the
// identity is derived from the login the game adds (a stable hash of provider and token, so the same
// login always gets the same identity); without a login the pool refuses, as a pool without
// unauthenticated identities does. Answers come on the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Amazon.Runtime;

namespace Amazon.CognitoIdentity.Model
{
	public class NotAuthorizedException : AmazonServiceException
	{
		public NotAuthorizedException(string message) : base(message, HttpStatusCode.BadRequest) { }
	}
}

namespace Amazon.CognitoIdentity
{
	public class AmazonCognitoIdentityResult<T>
	{
		public T Response { get; private set; }
		public Exception Exception { get; private set; }

		internal AmazonCognitoIdentityResult(T response, Exception exception)
		{
			Response = response;
			Exception = exception;
		}
	}

	public delegate void AmazonCognitoIdentityCallback<T>(AmazonCognitoIdentityResult<T> result);

	public class CognitoAWSCredentials : AWSCredentials
	{
		readonly List<KeyValuePair<string, string>> logins = new List<KeyValuePair<string, string>>();
		string identityId;

		readonly RegionEndpoint region;

		public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
		{
			this.region = region;
		}

		public void AddLogin(string providerName, string token)
		{
			logins.RemoveAll(l => l.Key == providerName);
			logins.Add(new KeyValuePair<string, string>(providerName, token));
			identityId = null;
		}

		public void ClearCredentials()
		{
			logins.Clear();
		}

		public void ClearIdentityCache()
		{
			identityId = null;
		}

		public void GetIdentityIdAsync(AmazonCognitoIdentityCallback<string> callback)
		{
			Exception error;
			string id = GetIdentityId(out error);
			UnityInitializer.Post(() => callback(new AmazonCognitoIdentityResult<string>(id, error)));
		}

		/// <summary>The identity of the first login added, or null with the pool's refusal.</summary>
		internal string GetIdentityId(out Exception error)
		{
			error = null;
			if (identityId != null)
				return identityId;
			if (logins.Count == 0)
			{
				error = new Model.NotAuthorizedException("Unauthenticated access is not supported for this identity pool.");
				return null;
			}
			var login = logins[0];
			if (string.IsNullOrEmpty(login.Value))
			{
				error = new Model.NotAuthorizedException("Invalid login token. Token is empty for " + login.Key + ".");
				return null;
			}
			using (var sha = SHA256.Create())
			{
				var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(login.Key + "|" + login.Value));
				identityId = region.SystemName + ":" + new Guid(hash.Take(16).ToArray());
			}
			return identityId;
		}
	}
}
