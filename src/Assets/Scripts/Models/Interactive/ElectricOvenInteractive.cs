/*
 * Runs an electric oven that turns items in a four-slot source inventory into results in a
 * two-slot destination inventory, one recipe at a time. OnProgress is set only in
 * ConsumerStateChanged, which runs when the consumer component sends a "consumer_state_changed"
 * message. Starting processing also picks a recipe, announces the change and recolours the button.
 * While OnProgress is set, Update advances the conversion timer every frame. When the timer
 * reaches the full time, one result goes to the destination inventory and the next recipe is
 * picked from what is left. Timers, recipe and OnProgress live in ItemProcessStatus, which is also
 * what gets saved; on load, the real time since the save is replayed in one-second steps.
 */
using System;
using System.Collections.Generic;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.Base;
using Models.Interactive.Electricity;
using Models.Interactive.Electricity.Base;
using Models.Interactive.Electricity.Base.ControlUnit;
using Models.Interactive.Interfaces;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UI.GameUi.GameInventory;
using Models.Items;
using UnityEngine;

namespace Models.Interactive
{
    /// <summary>
    /// Unity adds both components to the object, but the public fields below must still point at
    /// them, because InitMainData calls into both.
    /// </summary>
    [RequireComponent(typeof (ElectricConsumerComponent))]
    [RequireComponent(typeof (ElectricSwitchComponent))]
    public class ElectricOvenInteractive : GameObjectIndependentComponent,
        IBaseInteractive,
        IInventoryThing,
        IStartable,
        IModelViewSubscriber
    {
        /// <summary>
        /// Scanned by ProcessSourceItem for ingredients; Initialize and SetInventoryList replace
        /// the instance, so Use hands the panel whatever instances are current.
        /// </summary>
        public Inventory SourceInventory;
        /// <summary>
        /// Gets one finished item, through PlaceResult, for each completed conversion.
        /// </summary>
        public Inventory DestinationInventory;

        public ElectricConsumerComponent ElectricConsumerComponent;
        public ElectricSwitchComponent ElectricSwitchComponent;

        public Color EnabledButtonColor = Color.green;
        public Color DisabledButtonColor = Color.gray;

        public Renderer ButtonRenderer;
        /// <summary>
        /// Index into ButtonRenderer.materials of the material whose colour shows the on/off state.
        /// </summary>
        public int MaterialIndex;

        private GameManager _gameManager;

        /// <summary>
        /// Channel this oven publishes "on_progress_changed" on; InitMainData creates a new one, so
        /// listeners must fetch it through GetModelViewEventLink after initialization.
        /// </summary>
        private ModelViewEventLink _modelViewEventLink;

        /// <summary>
        /// Panel last opened by Use, kept so FinalizeItem can refresh it; it is null if the opened
        /// panel is not an ElectricOvenPanel.
        /// </summary>
        private ElectricOvenPanel _panel;

        private ItemProcessStatus _processStatus;

        /// <summary>
        /// Stays false until InitMainData has run, through Initialize or through SetModel; Update
        /// does nothing until then.
        /// </summary>
        private bool _initialized;

        private List<ConversionRecipe> _ovenRecipes;

        private const int SOURCE_INV_SLOTS_AMOUNT = 4;
        private const int DEST_INV_SLOTS_AMOUNT = 2;

        #region static

        /// <summary>
        /// The saved component comes entirely from _processStatus; inventories are saved separately
        /// through GetInventoryList.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            return _processStatus.GetSaveModel();
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            var model = saveModel.GetComponentByType(ConversionSaveModelComponent.StringName);

            // With no conversion component in the save, InitMainData never runs and the oven stays
            // inert.
            if (model != null)
            {
                var elConvModel = (ConversionSaveModelComponent) model;
                _processStatus = new ItemProcessStatus(elConvModel);
                InitMainData();
                // Must come after InitMainData, because the catch-up needs the full times set
                // there and the recipe list that ProcessSourceItem reads.
                AddWorkTimeDelta(DateTime.Parse(elConvModel.SaveTime));
            }
        }

        #endregion

        //------------------------------

        public override void Initialize(TemplateBase item)
        {
            SourceInventory = new Inventory(SOURCE_INV_SLOTS_AMOUNT);
            DestinationInventory = new Inventory(DEST_INV_SLOTS_AMOUNT);
            // Default status for a newly placed oven; SetModel builds it from saved data instead.
            _processStatus = new ItemProcessStatus(null);
            InitMainData();
        }

        private void InitMainData()
        {
            _gameManager = GameManager.Instance;
            _modelViewEventLink = new ModelViewEventLink();

            // Registers the consumer with the switch, so that switch state drives this consumer.
            ElectricSwitchComponent.AddConsumer(ElectricConsumerComponent);

            // Runs on every init, so these fixed timings replace any loaded values: 120 seconds
            // per conversion, with a skip price that scales up to 10.
            _processStatus.FullFuelBurnTime = 20;
            _processStatus.FullResourceConversionTime = 120;
            // Starts at zero; UpdateWorkingTime recomputes it each frame while an item is
            // converting.
            _processStatus.SkipPrice = 0;
            _processStatus.FullSkipPrice = 10;

            // A status restored as in progress turns the switch back on; anything else forces the
            // switch off.
            if (_processStatus.OnProgress)
                ChangeSwitchState(true);
            else
                StopAction();
            GetOvenRecipes();

            // Lets OnNewMessage receive the consumer's state changes; OnDestroy removes the
            // subscription.
            ElectricConsumerComponent.ModelViewEventLink.Subscribe(this);

            _initialized = true;
        }

        public List<Inventory> GetInventoryList()
        {
            // Index 0 is the source and index 1 is the destination, the order SetInventoryList
            // reads back.
            var result = new List<Inventory>
                         {
                             SourceInventory,
                             DestinationInventory
                         };
            return result;
        }

        public void SetInventoryList(List<Inventory> inventoryList)
        {
            // A null list keeps the current inventories; otherwise the list must have at least two
            // entries, each fitted through OptimizeInventory to this oven's slot count.
            if (inventoryList != null)
            {
                SourceInventory = InventoryController.OptimizeInventory(inventoryList[0], SOURCE_INV_SLOTS_AMOUNT);
                DestinationInventory = InventoryController.OptimizeInventory(inventoryList[1], DEST_INV_SLOTS_AMOUNT);
            }
        }

        //--------------------------------

        private void Update()
        {
            if (!_initialized)
            {
                return;
            }

            if (_processStatus.OnProgress)
            {
                // Time.deltaTime is in seconds, to match the 120-second conversion time.
                UpdateWorkingTime(Time.deltaTime);
            }
        }

        private void OnDestroy()
        {
            // Guarded because the referenced component may already be gone during teardown.
            if (ElectricConsumerComponent != null)
            {
                ElectricConsumerComponent.ModelViewEventLink.Unsubscribe(this);
            }
        }


        /// <summary>
        /// The argument is not used, and the method returns true whether or not the panel opens.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            var player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;

            // The cast yields null if the shown panel is not an ElectricOvenPanel, and the block
            // below is then skipped.
            _panel = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.ShowWithParams(new Dictionary<string, object>
            {
                {"custom_panel", "ElectricOvenPanel"},
                {"startable_object", this},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["electric_oven_panel"]}
            }) as ElectricOvenPanel;

            if (_panel != null)
            {
                _panel.SetInventories(null, SourceInventory, DestinationInventory);
                _panel.SetDataContext(this);
                _panel.Refresh();
            }

            return true;
        }

        //-------------from IStartable-------------

        public ItemProcessStatus GetWorkStatus()
        {
            return _processStatus;
        }

        public ModelViewEventLink GetModelViewEventLink()
        {
            return _modelViewEventLink;
        }

        //-------------from IModelViewSubscriber-------------

        public void OnNewMessage(string type, object body = null)
        {
            if (type == "consumer_state_changed")
            {
                // The body must be a DeviceWorkState; Working starts processing, and any other
                // state stops it.
                ConsumerStateChanged((DeviceWorkState) body == DeviceWorkState.Working);
            }
        }

        public void StartAction()
        {
            // Only asks the switch to turn on; processing starts later, when the consumer reports
            // Working.
            if (_processStatus.OnProgress)
            {
                return;
            }

            ChangeSwitchState(true);
        }

        public void StopAction()
        {
            // Runs whether or not the oven is working, so it is also used to force the switch off
            // in InitMainData.
            ChangeSwitchState(false);
        }

        public void SkipIteration()
        {
            // Works only while an item is converting and the price is above zero. Money must be
            // strictly greater than the price: with a price of 5, a balance of 5 cannot skip and 6
            // can.
            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull && _processStatus.SkipPrice > 0)
            {
                var moneyAmount = _gameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount();
                if (moneyAmount > _processStatus.SkipPrice)
                {
                    // WriteMoney gets the new balance along with the negative change.
                    _gameManager.DataManager.ShopManager.GameMoney.WriteMoney(moneyAmount - _processStatus.SkipPrice, 
                        -_processStatus.SkipPrice);
                    FinalizeItem();
                }
            }
        }

        //------------------------------------------------

        private void UpdateWorkingTime(float deltaTime, bool updateSKipPrice = true)
        {
            //обновляем общее время горения
            _processStatus.CurrentFuelBurnTime += deltaTime;

            // Fuel burn time always grows, but the conversion time grows only while a recipe is
            // set.
            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull)
            {
                //обновляем время конвертации
                _processStatus.CurrentResourceConversionTime += deltaTime;
                if (updateSKipPrice)
                {
                    // Remaining fraction of the full price, rounded up. Example: full price 10,
                    // full time 120 and 30 seconds elapsed give 10 × 90/120 = 7.5, which rounds to
                    // 8. The offline catch-up passes false, so after a load the price stays at the
                    // 0 set by InitMainData until the next frame update.
                    _processStatus.SkipPrice = Mathf.CeilToInt(
                    (float) _processStatus.FullSkipPrice
                        *
                        ((_processStatus.FullResourceConversionTime - _processStatus.CurrentResourceConversionTime)
                         /
                         _processStatus.FullResourceConversionTime));
                }

                // Any time past the full time is dropped, because FinalizeItem resets the timer to
                // 0.
                if (_processStatus.CurrentResourceConversionTime >= _processStatus.FullResourceConversionTime)
                {
                    FinalizeItem();
                }
            }
        }

        private void ProcessSourceItem()
        {
            // A new recipe is picked only when nothing is converting.
            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull)
                return;
            // Adds up amounts per item name across all slots, using each item's first name.
            // Example: 3 of an item in slot 0 and 2 of it in slot 2 give a total of 5.
            var inputResources = new Dictionary<string, int>();
            for (int i = 0; i < SourceInventory.MaxSlotsAmount; i++)
            {
                var holder = SourceInventory.GetItemHolderAtSlotIndex(i);
                if (holder.Item != ItemBase.ItemBaseNull)
                {
                    var itemBase = holder.Item;
                    int amount = holder.Amount;
                    if (inputResources.ContainsKey(itemBase.Names[0]))
                    {
                        amount += inputResources[itemBase.Names[0]];
                        inputResources.Remove(itemBase.Names[0]);
                    }
                    inputResources.Add(itemBase.Names[0], amount);
                }
            }

            // Recipes are tried in _ovenRecipes order, and the first one whose ingredients are all
            // present in sufficient amounts wins.
            foreach(var recipe in _ovenRecipes)
            {//перебор рецептов.
                // A recipe needing more distinct ingredients than there are distinct input names
                // cannot match, so it is skipped.
                if(recipe.Ingredients.Count > inputResources.Count)
                    continue;
                bool isRecipeCandidate = true;
                foreach(var ingredient in recipe.Ingredients)
                {//перебор ингридиентов
                    if (!inputResources.ContainsKey(ingredient.Key) ||
                        inputResources[ingredient.Key] < ingredient.Value)
                    {//если не найден какой-то ингредиент или его количество недостаточно
                        isRecipeCandidate = false;
                        break;
                    }
                }
                if(isRecipeCandidate)
                {
                    _processStatus.SetConversionRecipe(recipe);
                    _processStatus.CurrentResourceConversionTime = 0;
                    // Ingredients are taken from the source inventory when conversion starts, not
                    // when it finishes.
                    foreach (var ingredient in recipe.Ingredients)
                    {
                        InventoryController.RemoveAmountResourceByName(SourceInventory, ingredient.Key, ingredient.Value);
                    }
                    break;
                }
            }
        }

        private void FinalizeItem()
        {
            // The result is created from the first name of the item being processed and goes to
            // the destination inventory.
            PlaceResult(FactoryManager.ItemHolderFactory.GetItem(_processStatus.MainItemProcessing.Names[0], 1, 1f));
            _processStatus.SetConversionRecipe();
            _processStatus.CurrentResourceConversionTime = 0;
            // Chains straight into the next conversion if the source still holds ingredients; if
            // it doesn't, the oven stays on but idle.
            ProcessSourceItem();
            if (_panel != null)
                _panel.Refresh();
        }

        private void ConsumerStateChanged(bool state)
        {
            if(state)
            {
                // The recipe is picked before OnProgress is set, so listeners of
                // "on_progress_changed" already see the chosen recipe.
                ProcessSourceItem();
            }
            _processStatus.OnProgress = state;
            _modelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);

            ChangeButtonColor(state);
        }

        private void PlaceResult(ItemHolder itemHolder)
        {
            InventoryController.Add(DestinationInventory, itemHolder);
        }

        private void GetOvenRecipes()
        {
            _ovenRecipes = new List<ConversionRecipe>();

            foreach (var recipe in ModelsManager.ModelsData.ConversionRecipe)
            {
                // Campfire recipes are accepted as well as oven recipes.
                if (recipe.Value.Types.Contains(ConversionRecipe.RecipeType.Oven)
                    || recipe.Value.Types.Contains(ConversionRecipe.RecipeType.Campfire))
                {
                    _ovenRecipes.Add(recipe.Value);
                }
            }
        }

        private void ChangeButtonColor(bool state)
        {
            if (ButtonRenderer != null)
            {
                ButtonRenderer.materials [MaterialIndex].color = (!state) ? DisabledButtonColor : EnabledButtonColor;
            }
        }

        private void ChangeSwitchState(bool state)
        {
            ElectricSwitchComponent.SetActivityState(state ? DeviceActivityState.OnState : DeviceActivityState.OffState);
        }

        private void AddWorkTimeDelta(DateTime saveTime)
        {
            // Catch-up applies only to an oven saved while working, and it runs whether or not
            // power is available now.
            if (!_processStatus.OnProgress)
                return;

            var deltaTimeEubSec = (float) DateTime.Now.Subtract(saveTime).TotalSeconds;

            // One one-second step for each started second. Example: 250.4 seconds away runs steps
            // 0 to 250, which is 251 seconds; the first item finishes at 120, the next recipe
            // starts at once, and a second item finishes at 240.
            for (int i = 0; _processStatus.OnProgress && i < deltaTimeEubSec; i++)
            {
                UpdateWorkingTime(1, false);
            }
        }
    }
}
