using UnityEngine.Purchasing;

namespace Telvelix.IAP
{
    public interface IPurchaseListener
    {
        void OnInitSuccess();
        void OnInitFailure(Error reason);
        void OnPurchaseSuccess(Product product);
        void OnPurchaseFailure(Error reason);
    }
}
