/*
 * Holds shop contents: lists of strings grouped under string keys, plus a list of money items,
 * both starting empty.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Models.ShopModels
{
    public class ShopDataModel
    {

        public Dictionary<string, List<string>> Items = new Dictionary<string, List<string>>();
        
        public List<ShopItemMoneyModel> MoneyItems = new List<ShopItemMoneyModel>();

    }
}
