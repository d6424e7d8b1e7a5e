/*
 * Wraps store purchases into JSON requests and sends them to the Apple or Google validation path
 * through DalmelixAPI.CallLambda. The store-specific methods fill a request object and pass it to
 * ValidatePurchase. ValidatePurchase starts the coroutine and calls the caller's delegate once
 * with a DalmelixValidationResult. That result is filled from the server's JSON on success, or
 * given Status -1 on transport failure, and carries the caller's myData object back unchanged.
 */
using Newtonsoft.Json;

namespace Welrinor.Dalmelix.API
{
    public class DalmelixPurchaseValidator : WelrinorSingleton<DalmelixPurchaseValidator>
    {
        private const string APPLE_PATH = "purchase/apple";
        private const string GOOGLE_PATH = "purchase/google";

        public void Initialize()
        {
        }

        public void ValidatePurchaseApple(string transactionId, string receipt, string productId, string productName, double amount,
                                           string currency, System.Action<DalmelixValidationResult> response, int? level = null, 
                                           int? maxLevel = null, object myData = null)
        {
            ValidateRequestApple request = new ValidateRequestApple();
            // Shared fields go through Set; the receipt is assigned separately as the
            // Apple-specific part.
            request.Set(transactionId, productId, productName, amount, currency, level, maxLevel);
            request.receipt = receipt;
            ValidatePurchase(STORE.APPLE, request.ToJson(), response, myData);
        }
        
        public void ValidatePurchaseGoogle(string transactionId, string purchaseData, string signature, string productId, string productName, double amount,
                                   string currency, System.Action<DalmelixValidationResult> response, int? level = null, int? maxLevel = null, string gpBillingKey = null, object myData = null)
        {
            ValidateRequestGoogle request = new ValidateRequestGoogle();
            request.Set(transactionId, productId, productName, amount, currency, level, maxLevel);
            request.purchaseData = purchaseData;
            request.signature = signature;
            // gpBillingKey is assigned only when given, so a null argument leaves the request's
            // own value.
            if(gpBillingKey != null) {
                request.gpBillingKey = gpBillingKey;
            }
            ValidatePurchase(STORE.GOOGLE, request.ToJson(), response, myData);
        }
        private string GetPath(STORE store) {
            if (store == STORE.APPLE)
            {
                return APPLE_PATH;
            }
            else if (store == STORE.GOOGLE)
            {
                return GOOGLE_PATH;
            }
            // An unknown store value logs an error and yields an empty path, so the request would
            // go to the base URL itself.
            WelrinorLog.Error("Unsupported store: " + store);
            return string.Empty;
        }

        public void ValidatePurchase(STORE store, string json, System.Action<DalmelixValidationResult> response, object myData = null)
        {
            WelrinorLog.Info("Validating Purchase: " + json);
            string path = GetPath(store);
            	
            StartCoroutine(DalmelixAPI.Instance.CallLambda(path, json,
                      delegate (bool success, string message)
                      {
                          DalmelixValidationResult result = new DalmelixValidationResult();
                          // myData is attached before FromJson, and JsonIgnore keeps the populate
                          // step from overwriting it.
                          result.MyData = myData;
                          WelrinorLog.Warn("DalmelixPurchaseValidator: Success= " + success + " , message = " + message);
                          if (success)
                          {
                              result.FromJson(message);
                          }
                          else
                          {
                              // Status -1 marks a failed call; with ErrorMessage still null,
                              // IsSuccess is true and IsVerifiedSuccess is false for this result.
                              result.Status = -1;

                              WelrinorGoogleAnalytics.Client.SendEventHit("PurchaseValidation.ValidatePurchase",
                                  path, message, //prob. only for action
                                  -1, json);

                              WelrinorLog.Warn("DalmelixPurchaseValidator: Failed: " + message);
                          }

                          // The delegate is called on both paths, once per request.
                          response(result);
                      }));
        }
                
        public enum STORE
        {
            APPLE,
            GOOGLE
        }
        
        public class DalmelixValidationResult
        {
            public int Status { get; set; }
            public string ErrorMessage { get; set; }

            public ServerData Data { get; set; }
            [JsonIgnore]
            public object MyData { get; set; }

            /// <summary>
            /// Status 0 or -1 with no error message counts as success; e.g. Status 0 is a verified
            /// success, Status -1 an unverified one, and Status 1 or any error text a failure.
            /// </summary>
            public bool IsSuccess
            {
                get { return string.IsNullOrEmpty(ErrorMessage) && (Status == 0 || Status == -1); }
            }

            public bool IsVerifiedSuccess
            {
                get { return IsSuccess && Status == 0; }
            }

            public bool IsTest
            {
                // False when the server sent no Data object.
                get { return Data != null && Data.IsTest; }
            }
            
            public class ServerData
            {
                public bool IsTest { get; set; }
            }

            public void FromJson(string json)
            {
                // Populates this instance in place from the server's JSON, so properties missing
                // from the response keep their current values.
                WelrinorJsonConvert.PopulateObject(json, this);
            }

            public string ToJson()
            {
                return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, Newtonsoft.Json.Formatting.Indented);
            }
        }

    }
}
