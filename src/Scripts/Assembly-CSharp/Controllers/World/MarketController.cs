/*
 * A pre-placed market building where the player trades items for tickets. Initialize or SetModel
 * builds the offers from the "market" section of the pre-placed buildings reference. Offers are
 * keyed "buy" plus the item key for items the player hands over, and "sell" plus the key for items
 * the player receives. SetModel then restores saved price coefficients. Use opens the market panel
 * over the same dictionary, and OnItemClicked checks space, tickets or resources, moves items and
 * tickets, shifts the prices for that item name, and refreshes the panel. GetModel persists only
 * the coefficients.
 */
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers.ModelsManager;
using Models;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.MarketItems;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Tools.WorkWithFiles;
using UI.GameUi.GameInventory;
using UI.GameUi.Market;
using UnityEngine;

namespace Controllers.World
{
    [RequireComponent(typeof(PrePlacedBuilding))]
    public class MarketController : GameObjectIndependentComponent, IBaseInteractive
    {
        /// <summary>
        /// The same item key can appear under both prefixes, one entry per trade direction.
        /// </summary>
        private Dictionary<string, MarketItem> _marketItems;
        private MarketPanel _panel;
        private PlayerViewController _player;
        private Models.Items.ItemBase _ticketItem;

        public MarketController() { }

        /// <summary>
        /// Requires Initialize or SetModel to have run, since the dictionary is only created in
        /// OnObjectCreated.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            MarketSaveModelComponent model = new MarketSaveModelComponent();
            model.SavedPriceCoefficients = new Dictionary<string, float>();
            foreach (KeyValuePair<string, MarketItem> pair in _marketItems)
            {
                model.SavedPriceCoefficients.Add(pair.Key, pair.Value.PriceCoefficient);
            }
            return model;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            ComponentOfSaveModel model = saveModel.GetComponentByType(MarketSaveModelComponent.StringName);
            // OnObjectCreated must precede SetTemplate, which adds into the dictionary it creates.
            // Saved coefficients are applied afterwards so they override whatever the freshly
            // built items start with.
            OnObjectCreated();
            SetTemplate();

            if (model is MarketSaveModelComponent market)
            {
                foreach (KeyValuePair<string, float> pair in market.SavedPriceCoefficients)
                {
                    // Saved keys that the current reference no longer defines are skipped rather
                    // than throwing.
                    if (_marketItems.ContainsKey(pair.Key))
                    {
                        _marketItems[pair.Key].PriceCoefficient = pair.Value;
                    }
                }
            }
        }

        public override void Initialize(Models.TemplateBase template)
        {
            OnObjectCreated();
            SetTemplate();
        }

        private void OnObjectCreated()
        {
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            // Looked up once here and reused by PayPrice and AddTicket as the currency item.
            _ticketItem = FactoryManager.ItemBasePool.GetItem("ticket");
            _marketItems = new Dictionary<string, MarketItem>();
        }

        private void SetTemplate()
        {
            JSONObject refData = new JSONObject(GameManager.Instance.DataManager.ResourcesManager.ReferencesManager.GetReference(Controllers.MainManagers.GameReferences.ReferencesNames.PrePlacedBuildings));
            JSONObject data = refData["market"];

            var playerBuyingItems = MyJsonHelper.ConvertToDictStringObject(data["buying_items"]);
            foreach (KeyValuePair<string, JSONObject> pair in playerBuyingItems)
            {
                // The prefix keeps a buy and a sell offer for the same key distinct. A key
                // repeated within one section would make Dictionary.Add throw.
                _marketItems.Add("buy" + pair.Key, new MarketItem(pair.Value, MarketItemType.FromPlayer, pair.Key));
            }

            var playerSellingItems = MyJsonHelper.ConvertToDictStringObject(data["selling_items"]);
            foreach (KeyValuePair<string, JSONObject> pair in playerSellingItems)
            {
                _marketItems.Add("sell" + pair.Key, new MarketItem(pair.Value, MarketItemType.ToPlayer, pair.Key));
            }
        }

        public bool Use(PlayerViewController pvc = null)
        {
            PlayerInventoryInteractionPanel panel = _player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            _panel = panel.ShowWithParams(new System.Collections.Generic.Dictionary<string, object>()
            {
                { "custom_panel",  "MarketPanel"},
                { "custom_view_data", ModelsData.CustomPanelViews[ "market_panel" ] }
            }) as MarketPanel;
            // The panel gets this controller and the live dictionary, so later coefficient changes
            // show up on Refresh.
            _panel.SetMarketItems(this, _marketItems);
            _panel.Refresh();
            return true;
        }

        public void OnItemClicked(MarketItem item)
        {
            // ToPlayer means the player pays tickets and receives CountInStack of the item.
            // Otherwise the player gives up that amount and earns tickets.
            bool isActionForPlayer = item.Type == MarketItemType.ToPlayer;
            if (isActionForPlayer)
            {
                // Space is checked before payment, so tickets are never taken for an item that
                // cannot fit.
                if (!_player.GlobalPlayer.InventoryController.PlayerInventory.IsEnoughPlaceForItem(item.ItemTemplate.Name, item.ItemTemplate.CountInStack))
                {
                    _player.PlayerUiController.ShowLogText(Localization.Get("ui-not_enough_place"));
                    return;
                }

                if (PayPrice(item.GetPrice()))
                {
                    _player.GlobalPlayer.InventoryController.PlayerInventory.AddItem(item.ItemTemplate.Name, item.ItemTemplate.CountInStack);
                }
                else
                {
                    _player.PlayerUiController.ShowLogText(Localization.Get("ui-not_enough_tickets"));
                    return;
                }
            }
            else
            {

                // For example, with CountInStack 10 and 7 held, the message shows and nothing is
                // removed or repriced.
                if (_player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName(item.ItemTemplate.Name) >= item.ItemTemplate.CountInStack)
                {
                    _player.GlobalPlayer.InventoryController.PlayerInventory.RemoveAmountResourceByName(item.ItemTemplate.Name, item.ItemTemplate.CountInStack);
                    AddTicket(item.GetPrice());
                }
                else
                {
                    _player.PlayerUiController.ShowLogText(Localization.Get("ui-not_enough_resource"));
                    return;
                }
            }

            // Failed trades returned early, so only completed ones reach here. Both entries
            // sharing item.Name get the same direction flag, so a trade also moves the opposite
            // offer's price.
            if (_marketItems.ContainsKey("buy" + item.Name))
            {
                _marketItems["buy" + item.Name].UpdatePriceCoefficient(isActionForPlayer);
            }
            if (_marketItems.ContainsKey("sell" + item.Name))
            {
                _marketItems["sell" + item.Name].UpdatePriceCoefficient(isActionForPlayer);
            }
            if (_panel != null)
            {
                _panel.Refresh();
            }
        }

        private bool PayPrice(int count)
        {
            // Deducts only when the balance covers the whole price. On false the inventory is left
            // untouched.
            if (_player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResource(_ticketItem) >= count)
            {
                _player.GlobalPlayer.InventoryController.PlayerInventory.RemoveAmountResource(_ticketItem, count);
                return true;
            }
            return false;
        }

        private void AddTicket(int count)
        {
            // Selling never checks free space first, so any overflow is left to this inventory
            // call.
            _player.GlobalPlayer.InventoryController.PlayerInventory.AddItemPackOrDropToTheGround(_ticketItem, count);
        }
    }
}
