/*
 * A pre-placed market building where the player trades items for tickets. SetTemplate reads its
 * catalog from the "market" entry of the pre-placed buildings reference, and every item starts at
 * price coefficient 0.5. Use opens the market panel over the player inventory and passes it this
 * controller and the shared item dictionary. OnItemClicked makes one trade, moving a full stack
 * against tickets, and then adjusts the price coefficients stored under that item's name. Only the
 * coefficients are saved, and SetModel rebuilds the catalog before it applies them.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.MainManagers.ModelsManager;
using Assets.Scripts.Models;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.MarketItems;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Assets.Scripts.Tools.WorkWithFiles;
using Assets.Scripts.UI.GameUi.GameInventory;
using Assets.Scripts.UI.GameUi.Market;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    [RequireComponent(typeof(PrePlacedBuilding))]
    public class MarketController : GameObjectIndependentComponent, IBaseInteractive
    {
        /// <summary>
        /// The key is "buy" or "sell" plus the template key, so one template key can have both a
        /// buy entry and a sell entry. The dictionary is created in OnObjectCreated, so Initialize
        /// or SetModel must run before GetModel or Use.
        /// </summary>
        private Dictionary<string, MarketItem> _marketItems;
        /// <summary>
        /// This is set by the latest Use. OnItemClicked refreshes the panel only when it is not
        /// null.
        /// </summary>
        private MarketPanel _panel;
        private PlayerViewController _player;
        private ItemBase _ticketItem;

        /// <summary>
        /// Stores only each entry's current coefficient under its prefixed key. The item
        /// definitions themselves come from the template again on load.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            var marketSaveModel = new MarketSaveModelComponent();
            marketSaveModel.SavedPriceCoefficients = new Dictionary<string, float>();
            foreach (KeyValuePair<string, MarketItem> keyValuePair in _marketItems)
            {
                marketSaveModel.SavedPriceCoefficients.Add(keyValuePair.Key, keyValuePair.Value.PriceCoefficient);
            }

            return marketSaveModel;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // Order matters here. OnObjectCreated creates the empty dictionary that SetTemplate
            // fills, and saved coefficients can only be applied to entries that exist. A saved key
            // that is missing from the current template is ignored.
            OnObjectCreated();
            SetTemplate();
            ComponentOfSaveModel marketSaveModelBase
                = saveModel.GetComponentByType(MarketSaveModelComponent.StringName);
            MarketSaveModelComponent marketSaveModel = marketSaveModelBase as MarketSaveModelComponent;
            if (marketSaveModel != null)
            {
                foreach (KeyValuePair<string, float> pair in marketSaveModel.SavedPriceCoefficients)
                {
                    if (_marketItems.ContainsKey(pair.Key))
                    {
                        _marketItems[pair.Key].PriceCoefficient = pair.Value;
                    }
                }
            }
        }

        public override void Initialize(TemplateBase template)
        {
            OnObjectCreated();
            SetTemplate();
        }

        private void OnObjectCreated()
        {
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            _ticketItem = ItemBasePool.GetItem("ticket");
            _marketItems = new Dictionary<string, MarketItem>();
        }

        private void SetTemplate()
        {
            var marketTemplates = new JSONObject(GameManager.Instance.DataManager.ResourcesManager
                .ReferencesManager.GetReference(MainManagers.GameReferences.ReferencesNames.PrePlacedBuildings), -2, false, false);
            JSONObject marketTemplate = marketTemplates["market"];
            Dictionary<string, JSONObject> marketBuyingItemsTemplates
                = MyJsonHelper.ConvertToDictStringObject(marketTemplate["buying_items"]);
            foreach (KeyValuePair<string, JSONObject> keyValuePair in marketBuyingItemsTemplates)
            {
                // A template key such as "wood" under buying_items becomes the FromPlayer entry
                // "buywood".
                _marketItems.Add("buy" + keyValuePair.Key, new MarketItem(keyValuePair.Value,
                    MarketItemType.FromPlayer, keyValuePair.Key, 0.5f));
            }

            Dictionary<string, JSONObject> marketSellingItemsTemplates =
                MyJsonHelper.ConvertToDictStringObject(marketTemplate["selling_items"]);
            foreach (KeyValuePair<string, JSONObject> keyValuePair in marketSellingItemsTemplates)
            {
                _marketItems.Add("sell" + keyValuePair.Key, new MarketItem(keyValuePair.Value,
                    MarketItemType.ToPlayer, keyValuePair.Key, 0.5f));
            }
        }

        public bool Use(PlayerViewController pvc = null)
        {
            PlayerInventoryInteractionPanel invPanel = _player.PlayerUiController.GameScreenView
                .PlayerInventoryInteractionPanel;
            _panel = invPanel.ShowWithParams(new Dictionary<string, object>
            {
                {"custom_panel", "MarketPanel"},
                {"custom_view_data", ModelsData.CustomPanelViews["market_panel"]},
            }) as MarketPanel;
            _panel.SetMarketItems(this, _marketItems);
            _panel.Refresh();
            return true;
        }

        public void OnItemClicked(MarketItem item)
        {
            // The flag is true for ToPlayer items. In that branch the player pays tickets and
            // receives one stack.
            bool fromPlayer = item.Type == MarketItemType.ToPlayer;
            if (fromPlayer)
            {
                // Space is checked before paying, so no tickets are removed when the stack cannot
                // be stored.
                if (!_player.InventoryController.PlayerInventory.IsEnoughPlaceForItem(item.ItemTemplate.Name,
                    item.ItemTemplate.CountInStack))
                {
                    _player.PlayerUiController.ShowLogText(Localization.Get("ui-not_enough_place"));
                    return;
                }

                // On failure nothing is removed, and the early return skips the coefficient update
                // and the refresh.
                if (PayPrice(item.GetPrice()))
                {
                    _player.InventoryController.PlayerInventory.AddItem(item.ItemTemplate.Name,
                        item.ItemTemplate.CountInStack);
                }
                else
                {
                    _player.PlayerUiController.ShowLogText(Localization.Get("ui-not_enough_tickets"));
                    return;
                }
            }
            else
            {
                // This is the FromPlayer branch: the player gives exactly CountInStack of the item
                // and receives GetPrice() tickets.
                if (_player.InventoryController.PlayerInventory.GetAmountResourceByName(item.ItemTemplate.Name) >=
                    item.ItemTemplate.CountInStack)
                {
                    _player.InventoryController.PlayerInventory.RemoveAmountResourceByName(item.ItemTemplate.Name,
                        item.ItemTemplate.CountInStack);
                    AddTicket(item.GetPrice());
                }
                else
                {
                    _player.PlayerUiController.ShowLogText(Localization.Get("ui-not_enough_resource"));
                    return;
                }
            }

            // Only successful trades reach this point. Both entries for the item's name get the
            // same flag, whichever entry was clicked.
            if (_marketItems.ContainsKey("buy" + item.Name))
            {
                _marketItems["buy" + item.Name].UpdatePriceCoefficient(fromPlayer);
            }

            if (_marketItems.ContainsKey("sell" + item.Name))
            {
                _marketItems["sell" + item.Name].UpdatePriceCoefficient(fromPlayer);
            }

            if (_panel != null)
            {
                _panel.Refresh();
            }
        }

        /// <summary>
        /// Removes tickets only when the player holds at least count of them. With count 0 this
        /// succeeds and removes nothing.
        /// </summary>
        private bool PayPrice(int count)
        {
            if (_player.InventoryController.PlayerInventory.GetAmountResource(_ticketItem) >= count)
            {
                _player.InventoryController.PlayerInventory.RemoveAmountResource(_ticketItem, count);
                return true;
            }

            return false;
        }

        private void AddTicket(int count)
        {
            // Unlike the buy path, no inventory space check comes before this call.
            _player.InventoryController.PlayerInventory.AddItemPackOrDropToTheGround(_ticketItem, count, true);
        }
    }
}
