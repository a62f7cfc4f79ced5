using System.Collections.Generic;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Technics.TransportCustomization;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.Extensions;
using Assets.Scripts.Helpers.MathHelpers;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.Items.ItemComponents.ItemCharacteristicsComponents.UsableMethods;
using Assets.Scripts.Models.Items.Jsons;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.CharacterModel.SkillsSystem;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Effects;
using Assets.Scripts.Models.Interactive.Electricity.Base;
using Assets.Scripts.Views.Other;

#if UNITY_EDITOR
using UnityEditor;
#endif
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Models.Other;
using CityScripts.Controllers.Weather;
using DG.Tweening;
using UnityEngine;
using Sounds = Assets.Scripts.Controllers.MainManagers.Sounds;

namespace Assets.Scripts.Models.Interactive
{
    public class GroundPlacedBase : GameObjectMainComponent
    {
        public ItemBase BaseItem { get; protected set; }
        public int GlobalId { get; set; }



        protected float _currentHp;
        protected float _maxHp;

        protected bool _isInitialized;

        protected override void OnInitialize(TemplateBase template)
        {
            BaseItem = template as ItemBase;

            AddStorageComponentIfNeeded();
        }

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            var model = new GroundItemSaveModel();

            model.TemplateName = BaseItem.Names[0];

            var hitable = GetComponent<IHitable>();
            model.Hp = hitable != null
                ? hitable.GetCurrentHp()
                : 0;
            model.Position = CachedTransform.position;
            model.Rotation = CachedTransform.rotation.eulerAngles;

            model.InventoryList = null;

            var inventoryThing = GetComponent<IInventoryThing>();

            if (inventoryThing != null)
            {
                model.InventoryList = new InventoryBaseListSaveModel(inventoryThing.GetInventoryList());
            }

            return model;
        }

        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            var groundModel = saveModel as GroundItemSaveModel;

            BaseItem = FactoryManager.ItemBasePool.GetItem(groundModel.TemplateName);

            AddStorageComponentIfNeeded();

            var transformComponent = CachedTransform;
            transformComponent.position = groundModel.Position;
            transformComponent.rotation = Quaternion.Euler(groundModel.Rotation);

            if (groundModel.Hp > 0)
            {
                var hitable = GetComponent<IHitable>();
                if (hitable != null)
                {
                    hitable.SetCurrentHp(groundModel.Hp);
                    hitable.SetMaxHp(BaseItem.ConditionProperties.MaxConditionPoints);
                }
            }


            var inventoryThing = GetComponent<IInventoryThing>();
            if (groundModel.InventoryList != null
                && inventoryThing != null)
            {
                var inventoryList = new List<Inventory>();
                foreach (var inventory in groundModel.InventoryList.InventoryList)
                {
                    inventoryList.Add(inventory.BuildInventoryBase());
                }

                inventoryThing.SetInventoryList(inventoryList);
            }

            _isInitialized = true;
        }

        void AddStorageComponentIfNeeded()
        {
            if (BaseItem.BaseProperties.HaveInventory)
            {
                gameObject.AddComponent<ItemsStorageController>();
            }
        }
    }
}
