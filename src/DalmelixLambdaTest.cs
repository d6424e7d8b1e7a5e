/*
 * Sends one fixed Apple receipt, with its product and transaction ids, to the Dalmelix purchase
 * validator and logs whether validation passed. The public methods are entry points for UI buttons
 * or the editor. Each one first restores the three inputs to their constant values, then may
 * overwrite exactly one of them with a bad value before calling TestValidation, so every run
 * checks one case on its own. The inputs live in instance fields that persist between calls, which
 * is why the reset has to come first. Results arrive later through the validator's callback, not
 * as a return value.
 */
using System;
using UnityEngine;

using Welrinor;
using Welrinor.Dalmelix;
using Welrinor.Dalmelix.API;

public class DalmelixLambdaTest : MonoBehaviour
{

    /// <summary>
    /// Reference product id, transaction id and encoded receipt that form the matching set; the
    /// other tests derive their bad inputs from these.
    /// </summary>
    private const string ORIGPID = "com.exampleapp.download";
    private const string ORIGTID = "1000000046178817";
    private const string ORIG_RECEIPT = "ew0KCSJzaWduYXR1cmUiID0gIkFwTVVCQzg2QWx6TmlrVjVZdHJaQU1pSlFiSzhFZGVYazYza1dCQVh6bEM4ZFhHdWpxNDdabklZS29GRTFvTi9GUzhjWGxGZnA5WVh0OWlNQmRMMjUwbFJSbWlOR2J5aGl0cnlZVkFRb3JpMzJXOWFSMFQ4TC9hWVZCZGZXK095L1F5UFpFbW9OS3hobnQyV05TVURvVWhaOForNHBQNzBwZTVrVVFsYmRJVmhBQUFEVnpDQ0ExTXdnZ0k3b0FNQ0FRSUNDR1VVa1UzWldBUzFNQTBHQ1NxR1NJYjNEUUVCQlFVQU1IOHhDekFKQmdOVkJBWVRBbFZUTVJNd0VRWURWUVFLREFwQmNIQnNaU0JKYm1NdU1TWXdKQVlEVlFRTERCMUJjSEJzWlNCRFpYSjBhV1pwWTJGMGFXOXVJRUYxZEdodmNtbDBlVEV6TURFR0ExVUVBd3dxUVhCd2JHVWdhVlIxYm1WeklGTjBiM0psSUVObGNuUnBabWxqWVhScGIyNGdRWFYwYUc5eWFYUjVNQjRYRFRBNU1EWXhOVEl5TURVMU5sb1hEVEUwTURZeE5ESXlNRFUxTmxvd1pERWpNQ0VHQTFVRUF3d2FVSFZ5WTJoaGMyVlNaV05sYVhCMFEyVnlkR2xtYVdOaGRHVXhHekFaQmdOVkJBc01Fa0Z3Y0d4bElHbFVkVzVsY3lCVGRHOXlaVEVUTUJFR0ExVUVDZ3dLUVhCd2JHVWdTVzVqTGpFTE1Ba0dBMVVFQmhNQ1ZWTXdnWjh3RFFZSktvWklodmNOQVFFQkJRQURnWTBBTUlHSkFvR0JBTXJSakYyY3Q0SXJTZGlUQ2hhSTBnOHB3di9jbUhzOHAvUndWL3J0LzkxWEtWaE5sNFhJQmltS2pRUU5mZ0hzRHM2eWp1KytEcktKRTd1S3NwaE1kZEtZZkZFNXJHWHNBZEJFakJ3Ukl4ZXhUZXZ4M0hMRUZHQXQxbW9LeDUwOWRoeHRpSWREZ0p2MllhVnM0OUIwdUp2TmR5NlNNcU5OTEhzREx6RFM5b1pIQWdNQkFBR2pjakJ3TUF3R0ExVWRFd0VCL3dRQ01BQXdId1lEVlIwakJCZ3dGb0FVTmgzbzRwMkMwZ0VZdFRKckR0ZERDNUZZUXpvd0RnWURWUjBQQVFIL0JBUURBZ2VBTUIwR0ExVWREZ1FXQkJTcGc0UHlHVWpGUGhKWENCVE16YU4rbVY4azlUQVFCZ29xaGtpRzkyTmtCZ1VCQkFJRkFEQU5CZ2txaGtpRzl3MEJBUVVGQUFPQ0FRRUFFYVNiUGp0bU40Qy9JQjNRRXBLMzJSeGFjQ0RYZFZYQWVWUmVTNUZhWnhjK3Q4OHBRUDkzQmlBeHZkVy8zZVRTTUdZNUZiZUFZTDNldHFQNWdtOHdyRm9qWDBpa3lWUlN0USsvQVEwS0VqdHFCMDdrTHM5UVVlOGN6UjhVR2ZkTTFFdW1WL1VndkRkNE53Tll4TFFNZzRXVFFmZ2tRUVZ5OEdYWndWSGdiRS9VQzZZNzA1M3BHWEJrNTFOUE0zd294aGQzZ1NSTHZYaitsb0hzU3RjVEVxZTlwQkRwbUc1K3NrNHR3K0dLM0dNZUVONS8rZTFRVDlucC9LbDFuaithQnc3QzB4c3kwYkZuYUFkMWNTUzZ4ZG9yeS9DVXZNNmd0S3Ntbk9PZHFUZXNicDBiczhzbjZXcXMwQzlkZ2N4Ukh1T01aMnRtOG5wTFVtN2FyZ09TelE9PSI7DQoJInB1cmNoYXNlLWluZm8iID0gImV3b0pJbTl5YVdkcGJtRnNMWEIxY21Ob1lYTmxMV1JoZEdVdGNITjBJaUE5SUNJeU1ERXlMVEEwTFRNd0lEQTRPakExT2pVMUlFRnRaWEpwWTJFdlRHOXpYMEZ1WjJWc1pYTWlPd29KSW05eWFXZHBibUZzTFhSeVlXNXpZV04wYVc5dUxXbGtJaUE5SUNJeE1EQXdNREF3TURRMk1UYzRPREUzSWpzS0NTSmlkbkp6SWlBOUlDSXlNREV5TURReU55STdDZ2tpZEhKaGJuTmhZM1JwYjI0dGFXUWlJRDBnSWpFd01EQXdNREF3TkRZeE56ZzRNVGNpT3dvSkluRjFZVzUwYVhSNUlpQTlJQ0l4SWpzS0NTSnZjbWxuYVc1aGJDMXdkWEpqYUdGelpTMWtZWFJsTFcxeklpQTlJQ0l4TXpNMU56azRNelUxT0RZNElqc0tDU0p3Y205a2RXTjBMV2xrSWlBOUlDSmpiMjB1YldsdVpHMXZZbUZ3Y0M1a2IzZHViRzloWkNJN0Nna2lhWFJsYlMxcFpDSWdQU0FpTlRJeE1USTVPREV5SWpzS0NTSmlhV1FpSUQwZ0ltTnZiUzV0YVc1a2JXOWlZWEJ3TGsxcGJtUk5iMklpT3dvSkluQjFjbU5vWVhObExXUmhkR1V0YlhNaUlEMGdJakV6TXpVM09UZ3pOVFU0TmpnaU93b0pJbkIxY21Ob1lYTmxMV1JoZEdVaUlEMGdJakl3TVRJdE1EUXRNekFnTVRVNk1EVTZOVFVnUlhSakwwZE5WQ0k3Q2draWNIVnlZMmhoYzJVdFpHRjBaUzF3YzNRaUlEMGdJakl3TVRJdE1EUXRNekFnTURnNk1EVTZOVFVnUVcxbGNtbGpZUzlNYjNOZlFXNW5aV3hsY3lJN0Nna2liM0pwWjJsdVlXd3RjSFZ5WTJoaGMyVXRaR0YwWlNJZ1BTQWlNakF4TWkwd05DMHpNQ0F4TlRvd05UbzFOU0JGZEdNdlIwMVVJanNLZlE9PSI7DQoJImVudmlyb25tZW50IiA9ICJTYW5kYm94IjsNCgkicG9kIiA9ICIxMDAiOw0KCSJzaWduaW5nLXN0YXR1cyIgPSAiMCI7DQp9";
    /// <summary>
    /// Working copies that TestValidation actually sends; the Wrong* methods change one of them,
    /// and Correctify copies the constants back.
    /// </summary>
    private string pId = ORIGPID;
    private string tId = ORIGTID;
    private string receipt = ORIG_RECEIPT;

    static System.Action<DalmelixPurchaseValidator.DalmelixValidationResult> ol;


    public void TestValidation()
    {
        // Builds the Apple request from the current field values plus identifiers read from the
        // WelrinorIdentifiers and Dalmelix singletons; GameId is concatenated with an empty string
        // so it is passed as text.
        ValidateRequestApple request = new ValidateRequestApple(tId, receipt, pId,
                                                                 "test product name or 100 EUR", 100, "EUR",
                                                                 WelrinorIdentifiers.Instance.AdvertiserId,
                                                                 Dalmelix.Instance.GameId + "", Dalmelix.Instance.UserId,
                                                                 -7, 2000, 50, 100);
        // The validator runs the network call as a coroutine, so TestValidation returns at once
        // and the delegate runs later, after the call succeeds, fails or times out.
        DalmelixPurchaseValidator.Instance.ValidatePurchase(DalmelixPurchaseValidator.STORE.APPLE, request.ToJson(),
                                                            delegate(DalmelixPurchaseValidator.DalmelixValidationResult result)
                                                            {
                                                                // IsSuccess is also true when Status is -1 with no
                                                                // error message, which is what the validator sets
                                                                // when the network call itself fails, so this branch
                                                                // can log success without a verified server answer;
                                                                // IsVerifiedSuccess tells those cases apart.
                                                                if (result.IsSuccess)
                                                                {
                                                                    Debug.LogWarning("Receipt validated successfully.  IsSuccess:" +
                                                                                        result.IsSuccess + " , Error:" +
                                                                                        result.ErrorMessage);
                                                                }
                                                                else
                                                                {
                                                                    Debug.LogWarning("Receipt validation failed. IsSuccess:" +
                                                                                     result.IsSuccess + " , Error:" +
                                                                                     result.ErrorMessage);
                                                                }

                                                            });
    }

    /// <summary>
    /// Sends the genuine receipt and transaction id with a product id that cannot match, so the
    /// product id is the only mismatch.
    /// </summary>
    public void WrongProductId()
    {
        Correctify();
        pId = "WrongProductId";
        TestValidation();
    }

    /// <summary>
    /// Same pattern as WrongProductId, with the transaction id as the only mismatch.
    /// </summary>
    public void WrongTransactionId()
    {
        Correctify();
        tId = "WrongTransactionId";
        TestValidation();
    }

    public void WrongReceipt()
    {
        Correctify();
        // Changes every lowercase 'a' in the receipt to 'b', so the receipt text differs from the
        // original while both ids stay correct; Replace returns a new string, so ORIG_RECEIPT
        // itself is untouched.
        receipt = ORIG_RECEIPT.Replace("a", "b");
        TestValidation();
    }

    /// <summary>
    /// Baseline run with all three inputs at their constant values.
    /// </summary>
    public void Correct()
    {
        Correctify();
        TestValidation();
    }

    /// <summary>
    /// Restores all three working fields; every test method calls this first because an earlier
    /// Wrong* call leaves its bad value behind.
    /// </summary>
    private void Correctify()
    {
        receipt = ORIG_RECEIPT;
        pId = ORIGPID;
        tId = ORIGTID;
    }


}
