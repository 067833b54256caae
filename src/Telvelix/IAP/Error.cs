namespace Telvelix.IAP
{
    public enum Error
    {
        None,
        Unknown,
        NotInitialized,
        UserCancelled,
        ProductUnrecognized,
        ProductUnavailable,
        AppNotKnown,
        NoProductsAvailable,
        PurchasingUnavailable,
        ExistingPurchasePending,
        PaymentDeclined,
        SignatureInvalid
    }
}
