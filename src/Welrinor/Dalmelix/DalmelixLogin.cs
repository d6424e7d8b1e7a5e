/*
 * Gets a Cognito identity id for the player from a Facebook or Google token and exposes the
 * resulting AWS credentials. LoginFacebook and LoginGoogle add the provider token and, when not
 * yet logged in, request the identity id. On success this sets CognitoId and IsLoggedIn and calls
 * Dalmelix.Activate. A failed request is retried with a growing delay, while
 * NotAuthorizedException triggers a logout and a delayed re-login, both limited by a counter.
 * Logout throws away the credentials, the Lambda client and the login flag, then tells Dalmelix to
 * restart activation.
 */
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using Amazon;
using System;
using SA.Common.Pattern;
using UnityEngine;

namespace Welrinor.Dalmelix
{
	public class DalmelixLogin : WelrinorSingleton< DalmelixLogin> {

		public string CognitoId = string.Empty ;
		public bool IsLoggedIn;
        public RegionEndpoint Region = RegionEndpoint.USEast1;
		
	    private CognitoAWSCredentials _cognitoCredentials;
	    public CognitoAWSCredentials CognitoCredentials
	    {
		    get
		    {
				if (_cognitoCredentials == null)
				{
                    // Built lazily from Dalmelix.IdentityPoolId, so Dalmelix.Initialize must have
                    // set that first. Logout nulls the field so the next access creates a fresh
                    // object.
                    _cognitoCredentials = new CognitoAWSCredentials(WelrinorSingleton<Dalmelix>.Instance.IdentityPoolId, Region);
				}
				return this._cognitoCredentials;
			}
		}

		public AWSCredentials Credentials
		{
			get 
			{
				return CognitoCredentials;
			}
		}

#pragma warning disable 414
		/// <summary>
		/// Id of the pending retry tween, so a later result can cancel it.
		/// </summary>
		private int? getCognitoTween;
#pragma warning restore 414

		private void Activate()
		{
		    if (!IsLoggedIn)
		    {
				GetCognitoId ();
		    }
		}

		private void GetCognitoId(float delay = 2)
		{
            WelrinorLog.Info("DalmelixLogin.GetCognitoId");
			CognitoCredentials.GetIdentityIdAsync (result => {
				// Any result cancels a retry that is still pending, so at most one retry chain
				// runs.
				if (getCognitoTween.HasValue) { LeanTween.cancel (getCognitoTween.Value);}
				if (result.Exception != null)
				{
					if(IsAccessException(result.Exception))
					{
						// No retry is scheduled here, because ReAuthenticate has already taken
						// over.
						return ;
					}
					WelrinorLog.Error(result.Exception.GetType() + " : Cognito GetIdentityIdAsync: " + result.Exception.Message);
					// Retry delays: the first call waits 2 seconds and then calls with
					// Mathf.Max(30, 4) = 30. The next waits 30 and passes 60, then 120, doubling
					// from then on.
					getCognitoTween = LeanTween.delayedCall(this.gameObject, delay, () => {
						GetCognitoId(Mathf.Max(30, 2 * delay));
					}).id ;
					return ;
				}
                
	            CognitoId = result.Response;
                WelrinorLog.Warn("Cogo User Id: " + CognitoId);
	            IsLoggedIn = true;

                WelrinorSingleton<Dalmelix>.Instance.Activate();
				
	        });
		}

		public bool IsAccessException(Exception ex)
		{
			if (ex == null)
				return false ;

			WelrinorLog.Exception (ex, this) ;
			// Exact type match only; subclasses of NotAuthorizedException return false.
			if (ex.GetType () == typeof(Amazon.CognitoIdentity.Model.NotAuthorizedException))
			{
                WelrinorSingleton<DalmelixLogin>.Instance.ReAuthenticate () ;
				return true ;
			}
			return false ;
		}
		private void ReAuthenticate()
		{
			Debug.LogWarning ("logging out") ;
			// Cancels every tween on this object, including pending identity retries, before
			// logging out.
			LeanTween.cancel (gameObject) ;
			Logout () ;
			LeanTween.delayedCall (gameObject, 1.5f, () => {
				ReLogin () ;
			}).setIgnoreTimeScale (true) ;
		}

		protected override void AppIsQuiting ()
		{
			base.AppIsQuiting ();
			LeanTween.cancel (gameObject) ;
		}	

		public void LoginFacebook(bool userChanged = false)
		{
			// A changed user is logged out first, so the new token is added to fresh credentials
			// rather than to the old identity.
			if (userChanged)
			{
				Logout() ;
			}
            if (WelrinorSingleton<Dalmelix>.Instance.ENABLED)
			{
				myLogin = MyLoginStyle.FACEBOOK;
                // The provider key names the token issuer that Cognito checks the token against.
                CognitoCredentials.AddLogin("graph.facebook.com", WelrinorSingleton<FacebookManager>.Instance.TokenString);
				Activate();
			}
		}

	    public void LoginGoogle()
	    {
            if (WelrinorSingleton<Dalmelix>.Instance.ENABLED)
			{
				myLogin = MyLoginStyle.GOOGLE;
				CognitoCredentials.AddLogin("accounts.google.com", Singleton< GooglePlayManager>.Instance.loadedAuthToken);
				Activate();
			}
	    }

		private enum MyLoginStyle {ANONYMOUS, FACEBOOK, GOOGLE}
		private MyLoginStyle myLogin ;

		private int reLoginCnt ;
		private void ReLogin()
		{
            WelrinorLog.Warn("--ReLogin--");
			reLoginCnt ++ ;
			// The counter is only ever incremented, so this instance makes at most two re-login
			// attempts; after that ReLogin returns at once.
			if (reLoginCnt >= 3)
			{
				return ;
			}
			
			switch(myLogin) 
			{
				case MyLoginStyle.ANONYMOUS:
					// Anonymous is the default style and has no provider token to add again.
					break ;

				case MyLoginStyle.FACEBOOK:
					LoginFacebook(false) ;
					break ;

				case MyLoginStyle.GOOGLE:
					LoginGoogle() ;
					break ;
			}
		}

		public void Logout()
		{
            WelrinorLog.Warn("Logging out from Dalmelix");
			CognitoCredentials.ClearCredentials () ;
			CognitoCredentials.ClearIdentityCache () ;
			_cognitoCredentials = null; 
			WelrinorSingleton<DalmelixCloud>.Instance.Logout () ;
			IsLoggedIn = false ;

            // Restarts Dalmelix activation, which waits until a new login succeeds.
            WelrinorSingleton<Dalmelix>.Instance.UserLoggedOut();
		}
	}
}
