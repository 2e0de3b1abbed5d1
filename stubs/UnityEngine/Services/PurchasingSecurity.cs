// Stand-in for Unity IAP's receipt validation: a Google Play receipt is valid only when its signature verifies against the app's public key; this build holds no key, so every receipt is refused with IAPSecurityException.
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing.Security
{
    /// <summary>
    /// Only Google Play receipts are validated: the Apple root certificate is dropped and any other
    /// store is refused. Every failure, malformed JSON included, surfaces as a plain
    /// IAPSecurityException with the reason in its message.
    /// </summary>
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string transactionID { get; }
        string productID { get; }
        DateTime purchaseDate { get; }
    }

    public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public string transactionID { get; internal set; }
        public string packageName { get; internal set; }
        public string purchaseToken { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
        public GooglePurchaseState purchaseState { get; internal set; }
    }

    public class UnityChannelReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public string transactionID { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public string transactionID { get; internal set; }
        public string originalTransactionIdentifier { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
        public DateTime subscriptionExpirationDate { get; internal set; }
        public DateTime cancellationDate { get; internal set; }
        public int quantity { get; internal set; }
    }

    /// <summary>The app's Google Play licence key (DER public key); none is shipped with this build.</summary>
    public static class GooglePlayTangle { public static byte[] Data() => Array.Empty<byte>(); }
    /// <summary>Apple's root certificate for App Store receipts; none is shipped with this build.</summary>
    public static class AppleTangle { public static byte[] Data() => Array.Empty<byte>(); }

    public class CrossPlatformValidator
    {
        readonly byte[] googlePublicKey;
        readonly string appBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.googlePublicKey = googlePublicKey;
            this.appBundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                var wrapper = JObject.Parse(unityIAPReceipt);
                if ((string)wrapper["Store"] != "GooglePlay") throw new IAPSecurityException("Store not supported: " + wrapper["Store"]);
                var payload = JObject.Parse((string)wrapper["Payload"]);
                string json = (string)payload["json"], signature = (string)payload["signature"];
                if (googlePublicKey == null || googlePublicKey.Length == 0) throw new IAPSecurityException("No Google Play public key");
                if (string.IsNullOrEmpty(signature)) throw new IAPSecurityException("Receipt is not signed");
                using var rsa = RSA.Create();
                rsa.ImportSubjectPublicKeyInfo(googlePublicKey, out _);
                if (!rsa.VerifyData(Encoding.UTF8.GetBytes(json), Convert.FromBase64String(signature), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1))
                    throw new IAPSecurityException("Invalid signature");
                var order = JObject.Parse(json);
                if ((string)order["packageName"] != appBundleId) throw new IAPSecurityException("Invalid bundle id");
                return new IPurchaseReceipt[]
                {
                    new GooglePlayReceipt
                    {
                        productID = (string)order["productId"], transactionID = (string)order["orderId"], packageName = appBundleId,
                        purchaseToken = (string)order["purchaseToken"], purchaseState = (GooglePurchaseState)(int)order["purchaseState"],
                        purchaseDate = DateTimeOffset.FromUnixTimeMilliseconds((long)order["purchaseTime"]).UtcDateTime,
                    },
                };
            }
            catch (IAPSecurityException) { throw; }
            catch (Exception e) { throw new IAPSecurityException("Malformed receipt: " + e.Message); }
        }
    }
}
