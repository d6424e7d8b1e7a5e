/*
 * Derives request-signing keys and hex digests following the AWS Signature Version 4 scheme.
 * GetSignatureKey chains HMAC-SHA256 steps, and the two Amazon helpers turn raw HMAC or SHA-256
 * bytes into lowercase hex strings.
 */
using System.Text;
using System;
using System.Security.Cryptography;

public class DalmelixHasher {

    private static byte[] HmacSHA256(String data, byte[] key) {
        return HmacSHA256(Encoding.UTF8.GetBytes(data), key);
    }

    private static byte[] HmacSHA256(byte[] data, byte[] key) {
        using (var hash = new HMACSHA256(key)) {
            return hash.ComputeHash(data);
        }
    }

    private static byte[] HashSHA256(string value) {

        using (SHA256 hash = SHA256Managed.Create())
        {
            return hash.ComputeHash(Encoding.UTF8.GetBytes(value));
        }
        
    }

    /// <summary>
    /// Each HMAC result keys the next step, so date, region and service must be applied in exactly
    /// this order; the secret gets the "AWS4" prefix before the first step.
    /// </summary>
    public static byte[] GetSignatureKey(String key, String dateStamp, String regionName, String serviceName) {
        byte[] kSecret = Encoding.UTF8.GetBytes("AWS4" + key);
        byte[] kDate = HmacSHA256(dateStamp, kSecret);
        byte[] kRegion = HmacSHA256(regionName, kDate);
        byte[] kService = HmacSHA256(serviceName, kRegion);
        byte[] kSigning = HmacSHA256("aws4_request", kService);
        return kSigning;
    }

    public static String HmacAmazon(String data, byte[] key) {
        // BitConverter yields uppercase pairs such as "AB-0F"; removing the dashes and lowering
        // the case gives "ab0f".
        return BitConverter.ToString(HmacSHA256(data, key)).Replace("-", string.Empty).ToLower();
    }

    public static String HashAmazon(String data) {
        return BitConverter.ToString(HashSHA256(data)).Replace("-", string.Empty).ToLower();
    }

}
