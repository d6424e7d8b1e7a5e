// Stand-in for Stan's Assets Google Analytics (SA.Analytics.Google): the client builds each hit as
// Measurement Protocol parameters (t, ec, ea, el, ev, ti, tr, in, ip, cd1..., cs, cn, cm, ...) and Send
// hands the payload to Manager.Send, which records it (stand-in API: Manager.Instance.SentHits) and logs
// it. There is no network here, so nothing is posted. The client id is kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SA.Common;
using UnityEngine;

namespace SA.Analytics.Google
{
	public enum HitType
	{
		Event,
		Transaction,
		Item,
		Exception,
		Campaign,
	}

	public class Manager
	{
		/// <summary>Stand-in API: every payload sent, in order (Measurement Protocol query strings).</summary>
		public readonly List<string> SentHits = new List<string>();

		/// <summary>Install campaign data; this install has no referrer, so they stay empty.</summary>
		public string CampaignSource { get; set; }
		public string CampaignName { get; set; }
		public string CampaignContent { get; set; }

		GoogleAnalyticsClient client;

		public static Manager Instance { get { return StandIn.Get<Manager>(); } }

		public static GoogleAnalyticsClient Client
		{
			get { return Instance.client ?? (Instance.client = new GoogleAnalyticsClient()); }
		}

		public static string ClientId { get { return Client.ClientID; } }

		public static void Send(string payload)
		{
			if (string.IsNullOrEmpty(payload))
				return;
			Instance.SentHits.Add(payload);
			Debug.Log("[Google Analytics] " + payload);
		}
	}

	public class GoogleAnalyticsClient
	{
		const string ClientIdKey = "SA.Analytics.Google.ClientID";

		readonly List<KeyValuePair<string, string>> hit = new List<KeyValuePair<string, string>>();
		bool hasHit;

		public string ClientID { get; private set; }
		public string UserId { get; private set; }
		public string LastScreenName { get; private set; }

		internal GoogleAnalyticsClient()
		{
			ClientID = PlayerPrefs.GetString(ClientIdKey, string.Empty);
			if (string.IsNullOrEmpty(ClientID))
			{
				ClientID = Guid.NewGuid().ToString();
				PlayerPrefs.SetString(ClientIdKey, ClientID);
			}
		}

		public void SetUserId(string userId)
		{
			UserId = userId;
		}

		public void CreateHit(HitType type)
		{
			hit.Clear();
			hasHit = true;
			Set("t", type.ToString().ToLowerInvariant());
		}

		/// <summary>A screen-view hit; with useLastScreenName it names the last screen set.</summary>
		public void CreateScreenViewHit(bool useLastScreenName = false)
		{
			hit.Clear();
			hasHit = true;
			Set("t", "screenview");
			if (useLastScreenName && !string.IsNullOrEmpty(LastScreenName))
				Set("cd", LastScreenName);
		}

		public void Send()
		{
			if (!hasHit)
			{
				Debug.LogWarning("[Google Analytics] Send without a hit");
				return;
			}
			var all = new List<KeyValuePair<string, string>>
			{
				new KeyValuePair<string, string>("v", "1"),
				new KeyValuePair<string, string>("cid", ClientID),
			};
			if (!string.IsNullOrEmpty(UserId))
				all.Add(new KeyValuePair<string, string>("uid", UserId));
			all.AddRange(hit);
			hit.Clear();
			hasHit = false;
			Manager.Send(string.Join("&", all.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? string.Empty))));
		}

		public void SendEventHit(string category, string action, string label = null, int value = -1, bool nonInteraction = false)
		{
			CreateHit(HitType.Event);
			SetEventCategory(category);
			SetEventAction(action);
			if (!string.IsNullOrEmpty(label))
				SetEventLabel(label);
			if (value != -1)
				SetEventValue(value);
			if (nonInteraction)
				Set("ni", "1");
			Send();
		}

		/// <summary>Sets the screen name of the hit; it is remembered as the last screen unless
		/// onlyThisHit.</summary>
		public void SetScreenName(string name, bool onlyThisHit = false)
		{
			Set("cd", name);
			if (!onlyThisHit)
				LastScreenName = name;
		}

		public void SetCampaignSource(string source) { Set("cs", source); }
		public void SetCampaignName(string name) { Set("cn", name); }
		public void SetCampaignMedium(string medium) { Set("cm", medium); }
		public void SetScreenResolution(int width, int height) { Set("sr", width + "x" + height); }
		public void SetViewportSize(int width, int height) { Set("vp", width + "x" + height); }
		public void SetUserLanguage(string language) { Set("ul", language); }
		public void SetEventCategory(string category) { Set("ec", category); }
		public void SetEventAction(string action) { Set("ea", action); }
		public void SetEventLabel(string label) { Set("el", label); }
		public void SetEventValue(int value) { Set("ev", value.ToString(CultureInfo.InvariantCulture)); }
		public void SetDocumentTitle(string title) { Set("dt", title); }
		public void SetDocumentPath(string path) { Set("dp", path); }
		public void SetTransactionID(string id) { Set("ti", id); }
		public void SetTransactionAffiliation(string affiliation) { Set("ta", affiliation); }
		public void SetCurrencyCode(string code) { Set("cu", code); }
		public void SetTransactionRevenue(float revenue) { Set("tr", Number(revenue)); }
		public void SetTransactionShipping(float shipping) { Set("ts", Number(shipping)); }
		public void SetTransactionTax(float tax) { Set("tt", Number(tax)); }
		public void SetItemName(string name) { Set("in", name); }
		public void SetItemCode(string code) { Set("ic", code); }
		public void SetItemCategory(string category) { Set("iv", category); }
		public void SetItemPrice(float price) { Set("ip", Number(price)); }
		public void SetItemQuantity(int quantity) { Set("iq", quantity.ToString(CultureInfo.InvariantCulture)); }
		public void SetCustomDimension(int index, string value) { Set("cd" + index, value); }
		public void SetExceptionDescription(string description) { Set("exd", description); }
		public void SetIsFatalException(bool fatal) { Set("exf", fatal ? "1" : "0"); }

		static string Number(float value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		void Set(string key, string value)
		{
			hit.RemoveAll(p => p.Key == key);
			hit.Add(new KeyValuePair<string, string>(key, value));
		}
	}
}
