// Stand-in for the Unity engine (UnityEngine.Purchasing): Unity IAP. Only the product kinds that the game
// names; nothing is ever bought.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable = 0,
        NonConsumable = 1
    }
}
