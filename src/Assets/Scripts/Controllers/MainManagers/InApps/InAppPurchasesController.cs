using UnityEngine.Purchasing;

namespace Controllers.MainManagers.InApps
{
    /// <summary>
    /// The shop's in-app purchases: OihInAppController (money products from the references, Unity IAP store,
    /// money granted on a processed purchase) under the names that the shop's views call.
    /// </summary>
    public class InAppPurchasesController : OihInAppController
    {
        public static IStoreController UnityStoreController
        {
            get { return m_StoreController; }
        }

        public void Initialize()
        {
            Init(GameManager.Instance);
        }

        public void BuyConsumableByProductId(string productId)
        {
            BuyConsumable(productId);
        }
    }
}
