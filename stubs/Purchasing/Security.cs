// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security) and for the key classes that its
// obfuscator generates (GooglePlayTangle, AppleTangle). Validation always refuses: no receipt is ever valid here.
// The key classes hold no keys and there is no decoder: Data() is an empty array.
using System;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException()
        {
        }

        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        /// <summary>Always refuses: throws IAPSecurityException, whatever the receipt.</summary>
        public IPurchaseReceipt[] Validate(string receipt)
        {
            throw new IAPSecurityException("Receipt validation stand-in: no receipt is valid.");
        }
    }

    /// <summary>Generated Google Play key: none here.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data() => new byte[0];
    }

    /// <summary>Generated Apple root certificate: none here.</summary>
    public static class AppleTangle
    {
        public static byte[] Data() => new byte[0];
    }
}
