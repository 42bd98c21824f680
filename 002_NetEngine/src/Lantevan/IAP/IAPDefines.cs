/*
 * Declares the purchase result codes, product kinds, and store error and transaction states shared
 * by the billing code. ProductType names double as the store's type strings once lowercased, as
 * Purchase does.
 */
namespace Lantevan.IAP
{
    public delegate void OnGetSKUProducts(ResponseSKUProducts rsp);

    public enum ProductType
    {
        InApp = 0,
        Subs = 1,
    }

    /// <summary>
    /// These are plain int constants rather than an enum, so comparing them with int codes needs no
    /// cast. Store-style results use 0 to 2, and the other states start at 1001.
    /// </summary>
    public static class PurchaseState
    {
        public const int Success = 0;
        public const int Cancel = 1;
        public const int Refund = 2;
        public const int Failed = 1001;
        public const int Purchasing = 1002;
        public const int Deferred = 1003;
        public const int Restored = 1004;
    }
}

namespace Lantevan.IAP.Appstore
{
    public enum SKError
    {
        unknown = 0,
        clientInvalid = 1,
        paymentCancelled = 2,
        paymentInvalid = 3,
        paymentNotAllowed = 4,
        storeProductNotAvaliable = 5,
        cloudServicePermissionDenied = 6,
        cloudServiceNetworkConnectionFailed = 7,
        cloudServiceRevoked = 8,
    }

    public enum SKPaymentTransactionState
    {
        purchasing = 0,
        purchased = 1,
        failed = 2,
        restored = 3,
        deferred = 4,
    }
}
