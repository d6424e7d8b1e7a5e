/*
 * Defines the request and response bodies sent to and from the cloud functions, serialized with
 * null fields left out. The request constructors read GameId, and for saves also UserId, from the
 * Dalmelix singleton, so those requests need it to be set up first. CleanUp turns empty strings
 * and empty lists into null so those fields drop out of the JSON.
 */
using System.Collections.Generic;
using Welrinor.Dalmelix;
using UnityEngine ;
using Welrinor;
using Newtonsoft.Json;


namespace Welrinor.Dalmelix
{
	/// <summary>
	/// Pairs a prefixed social id with the game it belongs to, for cross-promotion loads.
	/// </summary>
	public class SocialKey
	{
		public SocialKey()
		{
		}

		public SocialKey(string socialId, string gameId)
		{
			SocialId = socialId ;
			GameId = gameId ;
		}

		public string SocialId {get; set;}
		public string GameId {get; set;}
	}

	public class LoadScoreRequest {
		public LoadScoreRequest()
		{
			UserId = null;
			SocialIds = null;
			CrossPromoIds = null;
			GameId = WelrinorSingleton<Dalmelix>.Instance.GameId;
		}
		
		public string GameId {
			get;
			set;
		}

		public string UserId {
			get;
			set;
		}

		public List<string> SocialIds {
			get;
			set;
		}

		public List<SocialKey> CrossPromoIds {
			get;
			set;
		}

		/// <summary>
		/// Example: UserId "", an empty SocialIds list and null CrossPromoIds give false. GameId is
		/// not considered.
		/// </summary>
		public bool HasAnythingToLoad()
		{
			if (!string.IsNullOrEmpty (UserId))
				return true ;
			if (SocialIds != null && SocialIds.Count > 0)
				return true ;
			if (CrossPromoIds != null && CrossPromoIds.Count > 0)
				return true ;

			return false ;
		}

		/// <summary>
		/// Run before ToJson, so empty values are omitted rather than sent as "" or [].
		/// </summary>
		public void CleanUp()
		{
			if (string.IsNullOrEmpty (GameId))
				GameId = null ;
			if (string.IsNullOrEmpty (UserId))
				UserId = null ;
			if (SocialIds != null && SocialIds.Count == 0)
				SocialIds = null ;
			if (CrossPromoIds != null && CrossPromoIds.Count == 0)
				CrossPromoIds = null ;
		}

        public string ToJson()
        {
            return WelrinorJsonConvert.SerializeObjectIgnoreNull(this);
        }
	}

	public class LoadScoreResponse {
		public LoadScoreResponse()
		{
		}
		
		public List<DalmelixSocialMap> SocialMaps {
			get;
			set;
		}

		public List<DalmelixScore> Scores {
			get;
			set;
		}

		public List<DalmelixUserData> CrossUserData {
			get;
			set;
		}

		public DalmelixUserData MyUserData 
		{ 
			get;
			set;
		}

		public string ToJson()
		{
            return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, Formatting.Indented, string.Empty);
		}

	}

	public class SaveScoreRequest {
		public SaveScoreRequest()
		{
			GameId = WelrinorSingleton<Dalmelix>.Instance.GameId;
			UserId = WelrinorSingleton<Dalmelix>.Instance.UserId;
			SocialMaps = null;
			Scores = null;
			MyData = null ;
		}
		public string GameId {
			get;
			set;
		}
		public string UserId {
			get;
			set;
		}

		
		public List<DalmelixSocialMap> SocialMaps {
			get;
			set;
		}
		public List<DalmelixScore> Scores {
			get;
			set;
		}

		public DalmelixUserData MyData
		{
			get;
			set;
		}

		/// <summary>
		/// Only maps and scores count; a request carrying just MyData reports nothing to save.
		/// </summary>
		public bool HasDataToSave()
		{
			return (SocialMaps != null && SocialMaps.Count > 0) || (Scores != null && Scores.Count > 0);
		}

		/// <summary>
		/// CleanUp leaves MyData untouched.
		/// </summary>
		public void CleanUp()
		{
			if (string.IsNullOrEmpty (GameId) )
				GameId = null ;
			if (string.IsNullOrEmpty (UserId))
				UserId = null ;
			if (SocialMaps != null && SocialMaps.Count == 0)
				SocialMaps = null ;
			if (Scores != null && Scores.Count == 0)
				Scores = null ;
		}

        public string ToJson()
        {
            return WelrinorJsonConvert.SerializeObjectIgnoreNull(this);
        }
	}

	public class SaveScoreResponse {
		public SaveScoreResponse()
		{
		}
		
		public List<DalmelixSocialMap> SocialMaps {
			get;
			set;
		}
		public List<DalmelixScore> Scores {
			get;
			set;
		}
		/// <summary>
		/// Nullable, so a response without this field stays null rather than false.
		/// </summary>
		public bool? MyDataSaved
		{
			get;
			set;
		}

		public string ToJson()
		{
			return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, Formatting.Indented, string.Empty);
		}

	}
}
