/*
 * Sets up the shop's parts in a fixed order: a new GameMoney first, then an in-app purchases
 * controller that is either found in the scene or created, then the item shop, which is built
 * around this manager, and last a rewarded video player found in the scene.
 */
using Controllers.MainManagers.InApps;
using Models;
using UnityEngine;

namespace Controllers.MainManagers
{
    public class ShopManager : MonoBehaviour
    {
        public InAppPurchasesController InAppPurchasesController { get; private set; }
        public RewardedVideoPlayer AdPlayer { get; private set; }
        public GameMoney GameMoney { get; private set; }
        public ItemShopController ItemsShop { get; private set; }      
        
        public void Initialize()
        {
            GameMoney = new GameMoney();
            FindOrAddInAppPurchasesController();
            InAppPurchasesController.Initialize();
            ItemsShop = new ItemShopController(this);

            AdPlayer = FindObjectOfType<RewardedVideoPlayer>();
            AdPlayer.Initialize();
        }
        
        private void FindOrAddInAppPurchasesController()
        {
            InAppPurchasesController = FindObjectOfType<InAppPurchasesController>();
            // A holder GameObject named ShopManagerScripts is created under this transform only
            // when the scene has no controller.
            if (InAppPurchasesController == null)
            {
                GameObject gameObject = AssetResourcesManager.CreateEmptyGameObject("ShopManagerScripts", transform);
                InAppPurchasesController = gameObject.AddComponent<InAppPurchasesController>();
            }
        }
    }
}
