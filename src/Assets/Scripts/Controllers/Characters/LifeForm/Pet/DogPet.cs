/*
 * Implements a dog pet that either follows the player or walks around its doghouse spawn, eats
 * from a feeder slot and opens in a pet panel. Both start paths from BasicPet end in
 * InitializeMainData, which builds the PetDogBehavior, and then ActivateBehavior. The restore path
 * also places the dog and applies the hunger and energy change for the time the game was closed.
 * Each frame steps the behaviour state, and every 10 seconds CheckFeeder turns dog_food in the
 * slot into lower hunger. State changes go through ChangeState, and save models store the state as
 * a string together with the feeder slot's model.
 */
using System;
using System.Collections.Generic;
using Controllers.Characters.Behaviours;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.World;
using Controllers.World.Base;
using Controllers.World.Water;
using Models;
using Models.Interactive.Interfaces;
using Models.SaveModels.Pet;
using Models.Items;
using UnityEngine;
using Object = System.Object;

namespace Controllers.Characters.LifeForm.Pet
{
    public class DogPet : BasicPet, IBaseInteractive
    {
        /// <summary>
        /// 90000 is 300 squared, matching the squared form of SqrDistanceToPlayer.
        /// </summary>
        public const float SQR_DISTANCE_TO_WAIT_PLAYER = 90000f;
        public PetState CurrentState { get; private set; }
        public ItemHolderSlot FeederHolderSlot { get; private set; }
        public DoghouseController SelfDoghouse { get; set; }
        /// <summary>
        /// Hunger removed by one dog_food item, read from its HungerEffect.
        /// </summary>
        private float _foodByFeed;
        /// <summary>
        /// Starts at 0, so the first OnUpdate checks the feeder immediately and then every 10
        /// seconds.
        /// </summary>
        private float _checkFeederTimer;
        private PetDogBehavior _behavior;
        private ItemBase _feedItem;

        /// <summary>
        /// A fresh dog starts following the player with an empty feeder.
        /// </summary>
        protected override void OnInitialize(PetTemplate template)
        {
            CurrentState = PetState.FollowByPlayer;
            FeederHolderSlot = new ItemHolderSlot(null);
            InitializeMainData();
            ActivateBehavior();
        }

        protected override void OnSetSaveModel(PetSaveModel saveModel)
        {
            CurrentState = StateNameToEnum(saveModel.PetState);
            FeederHolderSlot = new ItemHolderSlot(saveModel.FeederSlotSaveModel);
            // WalkAround dogs appear at the doghouse spawn, so SelfDoghouse must be assigned
            // before SetSaveModel; other dogs appear within 5 units of the player.
            CharacterNavMeshAgent.PlaceAt(CurrentState == PetState.WalkAround ? SelfDoghouse.SpawnPosition : FindPointAroundPlayer());
            // Must come before UpdateStatsAfterRestore, which needs _feedItem and _foodByFeed.
            InitializeMainData();
            UpdateStatsAfterRestore(saveModel.SaveTime);
            ActivateBehavior();
        }
        public override PetSaveModel GetSaveModel()
        {
            PetSaveModel saveModel = base.GetSaveModel();
            saveModel.PetState = StateEnumToString(CurrentState);
            saveModel.FeederSlotSaveModel = FeederHolderSlot.GetModel();
            return saveModel;
        }

        private void InitializeMainData()
        {
            AnimationStates = new List<string>
            {
                "Idle",
                "Walk",
                "Run",
                "Barking",
                "Sleep"
            };

            // dog_food is the only item that GetFeedCountInSlot counts.
            _feedItem = FactoryManager.ItemBasePool.GetItem("dog_food");
            _foodByFeed = _feedItem.ConsumableProperties.HungerEffect;
            _behavior = new PetDogBehavior(this);
        }

        #region Events

        protected override void OnUpdate(float delta)
        {
            _behavior.CurrentState.Update(delta);
            _checkFeederTimer -= delta;
            if (_checkFeederTimer <= 0f)
            {
                _checkFeederTimer = 10f;
                CheckFeeder();
            }
        }

        protected override void OnReachTarget(bool isStuck)
        {
            _behavior.OnNewCommand(isStuck ? "target_reach_failed" : "target_reached",
                CharacterNavMeshAgent.CurrentTarget);
        }
        #endregion

        #region Main
        /// <summary>
        /// Shows the pet panel with this dog as pet_data. It overwrites the shared "pet_panel"
        /// title with this pet's name and always returns true.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            var player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            PlayerCustomPanelDataModel customPanelView = ModelsManager.ModelsData.CustomPanelViews["pet_panel"];
            customPanelView.LocalizedTitle = Template.LocalizedName;

            player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.ShowWithParams(
                new Dictionary<string, Object>
                {
                    {"custom_panel", "PetPanel"},
                    {"custom_view_data", customPanelView},
                    {"pet_data", this}
                });
            return true;
        }

        /// <summary>
        /// Does nothing when the state is unchanged, so the behaviour is notified only on real
        /// changes.
        /// </summary>
        public void ChangeState(PetState state)
        {
            if (CurrentState == state)
            {
                return;
            }

            CurrentState = state;
            _behavior.OnPetStateChanged();
        }

        /// <summary>
        /// Eats whole portions only. With Hunger 45 and _foodByFeed 20, 2 portions are needed: 3 in
        /// the slot removes 2 and leaves Hunger 5, while 1 in the slot removes it and leaves 25.
        /// Below one portion's worth of hunger, nothing is eaten.
        /// </summary>
        public void CheckFeeder()
        {
            if (Hunger >= _foodByFeed)
            {
                int avaibleFoodAmount = GetFeedCountInSlot();
                int requireFood = (int) (Hunger / _foodByFeed);
                if (avaibleFoodAmount >= requireFood)
                {
                    FeederHolderSlot.RemoveItems(requireFood, true);
                    Hunger -= requireFood * _foodByFeed;
                }
                else
                {
                    FeederHolderSlot.RemoveItems(avaibleFoodAmount, true);
                    Hunger -= avaibleFoodAmount * _foodByFeed;
                }

                CheckHungerStat();
            }
        }

        /// <summary>
        /// Replays the time since SaveTime: energy is added at twice EnergyPerSecond and hunger at
        /// HungerPerSecond, with feeder food eaten first. Example: 60 s at 0.5 hunger per second
        /// gives 30 hunger, which needs 1 portion of 20. If one portion is in the slot, it is
        /// removed and all 30 hunger is dropped; otherwise the full 30 is added.
        /// </summary>
        private void UpdateStatsAfterRestore(DateTime time)
        {
            double seconds;
            DateTime now = DateTime.Now;
            TimeSpan elapsedSpan = now.Subtract(time);
            seconds = elapsedSpan.TotalSeconds;
            double tempEnergy = seconds * Template.EnergyPerSecond * 2;
            double tempHunger = seconds * Template.HungerPerSecond;
            int avaibleFoodAmount = GetFeedCountInSlot();
            int requireFood = (int)(tempHunger / _foodByFeed);
            if (requireFood > 0)
            {
                if (avaibleFoodAmount >= requireFood)
                {
                    FeederHolderSlot.RemoveItems(requireFood, true);
                    tempHunger = 0;
                }
                else
                {
                    tempHunger -= avaibleFoodAmount * _foodByFeed;
                    FeederHolderSlot.RemoveItems(avaibleFoodAmount, true);
                }
            }

            Energy += (float)tempEnergy;
            CheckEnergyStat();
            Hunger += (float)tempHunger;
            CheckHungerStat();
        }

        /// <summary>
        /// Counts only when the placed item equals the cached dog_food item; any other item or an
        /// empty slot gives 0.
        /// </summary>
        private int GetFeedCountInSlot()
        {
            int count = 0;
            ItemHolder slotItem = FeederHolderSlot.PlacedItem;
            if (slotItem != ItemHolder.ItemHolderNull)
            {
                if (FeederHolderSlot.PlacedItem.Item.Equals(_feedItem))
                {
                    count = FeederHolderSlot.PlacedItem.Amount;
                }
            }

            return count;
        }

        private void ActivateBehavior()
        {
            _behavior.Activate();
        }

        private Vector3 FindPointAroundPlayer()
        {
            // Random point within 5 units of the player on the horizontal plane, at the player's
            // height; it is not snapped to the nav mesh.
            Vector2 newPos2D = UnityEngine.Random.insideUnitCircle * 5f;
            return _player.CachedTransform.position + new Vector3(newPos2D.x, 0, newPos2D.y);
        }
        #endregion

        #region Data converters
        /// <summary>
        /// Unknown or missing names fall back to FollowByPlayer.
        /// </summary>
        private PetState StateNameToEnum(string stateName)
        {
            if (stateName == "follow_by_player")
            {
                return PetState.FollowByPlayer;
            }

            if (stateName == "walk_around")
            {
                return PetState.WalkAround;
            }

            return PetState.FollowByPlayer;
        }

        /// <summary>
        /// Inverse of StateNameToEnum; an unlisted value gives an empty string, which reads back as
        /// FollowByPlayer.
        /// </summary>
        private string StateEnumToString(PetState state)
        {
            switch (state)
            {
                case PetState.FollowByPlayer:
                    return "follow_by_player";
                case PetState.WalkAround:
                    return "walk_around";
            }

            return string.Empty;
        }
        #endregion

        #region Nested types declaration

        public enum PetState
        {
            FollowByPlayer,
            WalkAround
        }
        #endregion
    }

    /// <summary>
    /// Forwards water enter and exit calls to the pet's navigation agent; Pet must be assigned in
    /// the inspector.
    /// </summary>
    public class PetLegsObject : MonoBehaviour, ISwimming
    {
        public BasicPet Pet;

        public void OnInWaterState(World.Water.WaterVolumeController currentVolumeController)
        {
            Pet.CharacterNavMeshAgent.OnInWaterState(currentVolumeController);
        }

        public void OnLeftWaterState()
        {
            Pet.CharacterNavMeshAgent.OnLeftWaterState();
        }
    }
}
