/*
 * Calls AWS Lambda functions through a client built on first use from DalmelixLogin's credentials
 * and region. Each result goes back through a callback as success plus either the UTF-8 payload or
 * the error message. Logout drops the client, so the next call builds a new one with the current
 * credentials.
 */
using Amazon ;
using UnityEngine ;
using Amazon.Runtime;
using Amazon.Lambda;
using Amazon.Lambda.Model;
using System ;
using System.Text ;

namespace Welrinor.Dalmelix
{
	/// <summary>
	/// Invokes cloud functions with the Cognito credentials from DalmelixLogin.
	/// </summary>
	public class DalmelixCloud : WelrinorSingleton<DalmelixCloud>
	{
		private IAmazonLambda _lambdaClient;
        private IAmazonLambda LambdaClient
		{
			get 
			{
				if (_lambdaClient == null)
				{
					_lambdaClient = new AmazonLambdaClient(WelrinorSingleton<DalmelixLogin>.Instance.Credentials, WelrinorSingleton<DalmelixLogin>.Instance.Region);
				}
				return this._lambdaClient;
	        }

		}

		public void InvokeCloud(string functionName, string input, Action<bool , string > response)
		{
			LambdaClient.InvokeAsync (new InvokeRequest { 
				FunctionName = functionName,
				Payload = input
			}, (responseObject) => {
				
				if(responseObject.Exception == null)
				{
					response(true, Encoding.UTF8.GetString(responseObject.Response.Payload.ToArray()));
				}
				else
				{
					// A failure is reported to Firebase analytics and logged before the callback
					// receives false and the message.
					WelrinorFirebaseAnalytics.SendCloudAPIError (functionName, input, responseObject.Exception.Message);
					WelrinorLog.Error( functionName + " Error  :" + responseObject.Exception.Message);
					response (false, responseObject.Exception.Message);
				}
				
			});
		}

		public void Logout()
		{
			_lambdaClient = null ;
		}
	}
}
