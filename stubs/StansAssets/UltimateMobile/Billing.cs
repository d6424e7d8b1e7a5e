// Stand-in for Stan's Assets Ultimate Mobile billing (UM_InAppPurchaseManager and its results). A plain
// stand-in of the store: it connects, knows every product the game asks for, and answers every purchase
// and restore unpaid (a failed result) on a later frame. Only tests may set TestPaid.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using SA.Common;
using SA.Common.Pattern;
using UnityEngine;

public enum UM_PlatformDependencies
{
	None,
	GooglePlayServices,
	Amazon,
}

/// <summary>The plug-in's settings; this build is set up for Google Play.</summary>
public class UltimateMobileSettings
{
	public static UltimateMobileSettings Instance
	{
		get { return StandIn.Get<UltimateMobileSettings>(); }
	}

	public UM_PlatformDependencies PlatformEngine = UM_PlatformDependencies.GooglePlayServices;
}

public class UM_InAppProduct
{
	public string id;
	public string AndroidId;
	public string DisplayName;
	public bool IsConsumable = true;
	public double ActualPriceValue;
	public string CurrencyCode;
	public string LocalizedPrice;
}

public class UM_BaseResult
{
	public bool IsSucceeded { get; protected set; }
	public string Error { get; protected set; }
}

public class UM_BillingConnectionResult
{
	public bool isSuccess;
	public string message;
}

/// <summary>The purchase data Google Play signs: its JSON and signature.</summary>
public class GooglePurchaseTemplate
{
	public string OriginalJson;
	public string Signature;
}

public class UM_PurchaseResult : UM_BaseResult
{
	public UM_InAppProduct product;
	public string TransactionId;
	public GooglePurchaseTemplate Google_PurchaseInfo;

	public bool isSuccess { get { return IsSucceeded; } }

	internal UM_PurchaseResult(UM_InAppProduct product, string transactionId, string error)
	{
		this.product = product;
		TransactionId = transactionId;
		Error = error;
		IsSucceeded = error == null;
		Google_PurchaseInfo = new GooglePurchaseTemplate();
	}

	public override string ToString()
	{
		return "UM_PurchaseResult " + (product != null ? product.id : "") + " success: " + IsSucceeded
			+ " transaction: " + TransactionId + (Error != null ? " error: " + Error : "");
	}
}

internal class UM_RestoreResult : UM_BaseResult
{
	public UM_RestoreResult(string error)
	{
		Error = error;
		IsSucceeded = error == null;
	}
}

public class UM_InAppPurchaseManager : Singleton<UM_InAppPurchaseManager>
{
	// Price of every product in this stand-in's store.
	const double StorePrice = 0.99;
	const string StoreCurrency = "USD";

	public static UM_InAppPurchaseManager Client { get { return Instance; } }

	/// <summary>For tests only: when true, purchases answer paid (with a transaction id and signed
	/// purchase data) and restores succeed. Off by default; the game never sets it.</summary>
	public static bool TestPaid
	{
		get { return HasInstance && Instance.testPaid; }
		set { Instance.testPaid = value; }
	}

	public event Action<UM_BillingConnectionResult> OnServiceConnected = delegate { };
	public event Action<UM_PurchaseResult> OnPurchaseFinished = delegate { };
	public event Action<UM_BaseResult> OnRestoreFinished = delegate { };

	public bool IsConnected { get; private set; }

	bool testPaid;
	int transactions;
	readonly Dictionary<string, UM_InAppProduct> products = new Dictionary<string, UM_InAppProduct>();

	public static UM_InAppProduct GetProductById(string id)
	{
		if (string.IsNullOrEmpty(id))
			return null;
		UM_InAppProduct product;
		if (!Instance.products.TryGetValue(id, out product))
		{
			product = new UM_InAppProduct
			{
				id = id,
				AndroidId = id,
				DisplayName = id,
				ActualPriceValue = StorePrice,
				CurrencyCode = StoreCurrency,
				LocalizedPrice = "$" + StorePrice.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture),
			};
			Instance.products[id] = product;
		}
		return product;
	}

	public void Connect()
	{
		Debug.Log("[UM billing] connecting");
		StandIn.Later(() =>
		{
			IsConnected = true;
			OnServiceConnected(new UM_BillingConnectionResult { isSuccess = true, message = "Billing connected" });
		});
	}

	public void Purchase(string productId)
	{
		var product = GetProductById(productId);
		Debug.Log("[UM billing] purchase " + productId + (testPaid ? " (test: paid)" : " (unpaid)"));
		bool paid = testPaid;
		StandIn.Later(() =>
		{
			UM_PurchaseResult result;
			if (!IsConnected)
				result = new UM_PurchaseResult(product, null, "Billing is not connected");
			else if (!paid)
				result = new UM_PurchaseResult(product, null, "Purchase not paid");
			else
				result = Paid(product);
			OnPurchaseFinished(result);
		});
	}

	UM_PurchaseResult Paid(UM_InAppProduct product)
	{
		transactions++;
		string transactionId = "GPA.STANDIN-" + DateTime.UtcNow.Ticks + "-" + transactions;
		var result = new UM_PurchaseResult(product, transactionId, null);
		result.Google_PurchaseInfo.OriginalJson = "{\"orderId\":\"" + transactionId + "\",\"productId\":\"" + product.AndroidId + "\",\"purchaseTime\":" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
			+ ",\"purchaseState\":0,\"purchaseToken\":\"token-" + transactionId + "\"}";
		using (var sha = SHA256.Create())
		{
			result.Google_PurchaseInfo.Signature = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(result.Google_PurchaseInfo.OriginalJson)));
		}
		return result;
	}

	public void RestorePurchases()
	{
		Debug.Log("[UM billing] restore purchases");
		bool paid = testPaid;
		StandIn.Later(() => OnRestoreFinished(new UM_RestoreResult(paid ? null : "Nothing restored: no paid purchases")));
	}
}
