/*
 * Runs a campfire that burns wood in fixed cycles and cooks campfire recipes across three
 * inventories: fuel, source and destination. StartFire moves one wood from the fuel inventory into
 * the shared process status and lights the fire. Update advances the burn timer, and when a cycle
 * ends it cooks one recipe portion, discards the fuel and tries to relight with the next wood. The
 * same process status goes to the save system through GetModel and SetModel and to callers through
 * GetWorkStatus. Changes to the running state are broadcast on the model-view event link.
 */
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.Base;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UI.GameUi.GameInventory;
using System.Collections.Generic;
using UnityEngine;

namespace Models.Interactive
{
    public class CampFireInteractive : GameObjectIndependentComponent, IDestructibleThing, IInventoryThing, IBaseInteractive, IStartable, IMoveable
    {
        public ParticleSystem SmokeParticles;
        public GameObject LightGameObject;
        public float StrengthPoints;

        /// <summary>
        /// Fuel holds wood, Source holds ingredients and Destination receives cooked results;
        /// GetInventoryList and SetInventoryList both rely on this order.
        /// </summary>
        public Inventory FuelInventory = new Inventory(1);
        public Inventory SourceInventory = new Inventory(2);
        public Inventory DestinationInventory = new Inventory(2);

        Transform _oldParentTransform;
        GameManager _gameManager;
        CampfirePanel _panel;
        float _maxHp;
        ItemProcessStatus _processStatus = new ItemProcessStatus();
        ModelViewEventLink _modelViewEventLink = new ModelViewEventLink();

        void Start()
        {
            _gameManager = GameManager.Instance;

            //Wood burns out in this time and cooks what lies on the fire
            _processStatus.FullFuelBurnTime = 20f;
            // Cooking time equals fuel time, so each wood produces exactly one cooking pass.
            _processStatus.FullResourceConversionTime = _processStatus.FullFuelBurnTime;

            LightGameObject.SetActive(_processStatus.OnProgress);
            _maxHp = StrengthPoints;
        }

        void Update()
        {
            if (_processStatus.OnProgress)
            {
                _processStatus.CurrentFuelBurnTime += Time.deltaTime;
                _processStatus.CurrentResourceConversionTime = _processStatus.CurrentFuelBurnTime;

                // Example: with the 20 second cycle, this block runs once about 20 seconds after
                // the fire is lit; it cooks, clears the fuel and relights.
                if (_processStatus.CurrentFuelBurnTime >= _processStatus.FullFuelBurnTime)
                {
                    RefreshCooking();
                    _processStatus.ItemFuel = ItemBase.ItemBaseNull;
                    _processStatus.CurrentFuelBurnTime = 0;
                    // StopFire must come first because StartFire returns at once while OnProgress
                    // is still true. If the fuel inventory has no wood left, the fire stays out
                    // after this.
                    StopFire();
                    StartFire();
                }
            }
        }

        public override ComponentOfSaveModel GetModel()
        {
            return _processStatus.GetSaveModel();
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // The status is replaced only when the save contains a conversion component; otherwise
            // the current status is kept.
            ComponentOfSaveModel fire = saveModel.GetComponentByType(ConversionSaveModelComponent.StringName);
            if (fire != null)
            {
                _processStatus = new ItemProcessStatus((ConversionSaveModelComponent)fire);
            }
        }

        public void StartFire(GameObject go = null)
        {
            if (_processStatus.OnProgress) return;

            //Get wood
            if (_processStatus.ItemFuel == ItemBase.ItemBaseNull && FuelInventory.RemoveAmountResourceByName("wood", 1))
            {
                _processStatus.ItemFuel = FactoryManager.ItemBasePool.GetItem("wood");
                _processStatus.CurrentFuelBurnTime = 0;
            }

            // With no wood loaded and none in the fuel inventory, the fire does not light and
            // nothing is published.
            if (_processStatus.ItemFuel != ItemBase.ItemBaseNull)
            {
                _processStatus.OnProgress = true;
                SmokeParticles.Play();
                LightGameObject.SetActive(true);
                _modelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);
            }
        }

        public void StopFire(GameObject go = null)
        {
            _processStatus.OnProgress = false;
            SmokeParticles.Stop();
            LightGameObject.SetActive(false);
            _modelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);
        }

        void RefreshCooking()
        {
            //Spend the burnt wood for cooking one portion of anything lying on the fire
            foreach (ConversionRecipe recipe in ModelsManager.ModelsData.ConversionRecipe.Values)
            {
                // Only recipes tagged for the campfire are considered. The first one in dictionary
                // order whose ingredients are all present is the one that gets cooked.
                if (!recipe.Types.Contains(ConversionRecipe.RecipeType.Campfire)) continue;

                bool hasAnythingForCook = true;
                foreach (KeyValuePair<string, int> ingredient in recipe.Ingredients)
                {
                    // The flag stays true only if every ingredient is present in the required
                    // amount; a recipe with no ingredients would pass this check.
                    hasAnythingForCook &= SourceInventory.GetAmountResourceByName(ingredient.Key) >= ingredient.Value;
                }

                if (hasAnythingForCook)
                {
                    foreach (KeyValuePair<string, int> ingredient in recipe.Ingredients)
                    {
                        SourceInventory.RemoveAmountResourceByName(ingredient.Key, ingredient.Value);
                    }
                    foreach (KeyValuePair<string, int> cookingItem in recipe.ResultItems)
                    {
                        PlaceResult(FactoryManager.ItemHolderFactory.GetItem(cookingItem.Key, cookingItem.Value));
                    }
                    // Returning after the first match means one cycle cooks one portion of one
                    // recipe, even if more ingredients remain. Example: a recipe needing 1 meat,
                    // with 3 meat in the source, leaves 2 meat and adds its results to the
                    // destination.
                    return;
                }
            }
        }

        void PlaceResult(ItemHolder itemHolder)
        {
            DestinationInventory.Add(itemHolder);
        }

        public bool Use(PlayerViewController pvc = null)
        {
            PlayerInventoryInteractionPanel interactionPanel =
                _gameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

            // The panel is configured through this dictionary. The result is cast to CampfirePanel
            // and then given the three inventories in fuel, source, destination order.
            _panel = interactionPanel.ShowWithParams(new Dictionary<string, object>
            {
                {"custom_panel", "CampfirePanel"},
                {"startable_object", this},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["campfire_panel"]}
            }) as CampfirePanel;
            _panel.SetInventories(FuelInventory, SourceInventory, DestinationInventory);

            return true; //Return true if in hand should display hit animation
        }

        // IStartable
        public void StartAction()
        {
            StartFire();
        }

        public void StopAction()
        {
            StopFire();
        }

        public void SkipIteration()
        {
        }

        public ItemProcessStatus GetWorkStatus()
        {
            return _processStatus;
        }

        public ModelViewEventLink GetModelViewEventLink()
        {
            return _modelViewEventLink;
        }

        public void Hit(ItemHolder item)
        {
            // Damage comes from the hitting item's base properties; reaching zero or below
            // destroys the whole game object.
            StrengthPoints -= item.Item.BaseProperties.DamagePoints;

            if (StrengthPoints <= 0)
            {
                SelfDestroy();
            }
        }

        public float GetHp()
        {
            return StrengthPoints;
        }

        public float GetMaxHp()
        {
            return _maxHp;
        }

        public List<Inventory> GetInventoryList()
        {
            return new List<Inventory> { FuelInventory, SourceInventory, DestinationInventory };
        }

        public void SetInventoryList(List<Inventory> inventoryList)
        {
            // A null or empty list leaves the current inventories in place. Otherwise the list is
            // read as fuel, source, destination, matching GetInventoryList.
            if (inventoryList != null && inventoryList.Count > 0)
            {
                FuelInventory = inventoryList[0];
                SourceInventory = inventoryList[1];
                DestinationInventory = inventoryList[2];
            }
        }

        // IMoveable
        public bool Grab(PlayerViewController player)
        {
            _oldParentTransform = transform.parent;
            transform.parent = player.WorldInteractionController.CarryObjectPoint.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            GetComponent<Rigidbody>().isKinematic = true;

            return true;
        }

        public bool Place()
        {
            // Restores the parent remembered by Grab, so Place is meant to follow a Grab.
            transform.parent = _oldParentTransform;
            GetComponent<Rigidbody>().isKinematic = false;

            return true;
        }

        void SelfDestroy()
        {
            Destroy(gameObject);
        }
    }
}
