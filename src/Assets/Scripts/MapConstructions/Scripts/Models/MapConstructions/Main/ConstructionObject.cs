/*
 * Holds a main building piece that other pieces snap onto through its child part placers, and that
 * carries smaller custom objects on its custom placers. Either OnInitialize (new piece, fresh id,
 * full hp, environment-changed event) or SetBaseSaveModel (restored id and hp) runs first. Both
 * end in InitializeMainData, which caches the manager and both placer lists that the other methods
 * depend on. Saving writes the piece plus every custom object on its placers, and
 * PlaceCustomObjects rebuilds those objects from the saved list by placer index. Destruction
 * unlinks the piece from its parent placer, clears its custom objects, removes it from the manager
 * list, drops ingredients and announces the change.
 */
using System;
using System.Collections.Generic;
using Controllers;
using Controllers.MainManagers;
using Controllers.World.Base;
using Models.Items;
using Models.Interactive;
using Models.MultiplayerWorld;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Models.MapConstructions
{
    public class ConstructionObject : GameObjectMainComponent, IHitable
    {
        /// <summary>
        /// InitializeMainData fills this from child components, and a placer's position in the list
        /// is the partPlacerId used by UpdateLinkToChild.
        /// </summary>
        public List<ConstructionPartPlacer> PartPlacers { get; private set; }
        /// <summary>
        /// The order comes from GetComponentsInChildren, and list indices are saved as
        /// ParentPlacerId. Loading therefore reaches the right placer only while the prefab's child
        /// order stays the same.
        /// </summary>
        public List<ConstructionCustomPartPlacer> CustomPartsPlacers { get; private set; }
        /// <summary>
        /// The placer on another construction that holds this one. It is null for a root piece, and
        /// then saves record no parent.
        /// </summary>
        public ConstructionPartPlacer ParentPlacer { get; set; }

        private ConstructionManager _manager;
        private ItemBase _item;
        private string _id;
        private float _maxHp;
        private float _currentHp;
        private int ParentPlacerId { get; set; }

        /// <summary>
        /// Invoked near the end of OnManualDestroy, after ingredients are dropped and before the
        /// environment event.
        /// </summary>
        public Action OnConstructionDestroy;

        protected override void OnInitialize(TemplateBase template)
        {
            _id = ConstructionManager.GenerateId();
            _item = template as ItemBase;
            _currentHp = _maxHp = _item.ConditionProperties.MaxConditionPoints;
            InitializeMainData();
            Controllers.MainManagers.EventBus.EventBus.Instance.Publish(Controllers.MainManagers.EventBus.Topic.EnvironmentChanged, new Controllers.MainManagers.EventBus.Messages.EnvironmentChangedMessage(CachedTransform.position));
        }
        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            ConstructionObjectSaveModel realModel = saveModel as ConstructionObjectSaveModel;
            _id = realModel.Id;
            _item = FactoryManager.ItemBasePool.GetItem(realModel.BaseItemName);
            // As with the custom object, a stored hp of zero or less loads as full health.
            _currentHp = realModel.Hp > 0 ? realModel.Hp : _item.ConditionProperties.MaxConditionPoints;
            _maxHp = _item.ConditionProperties.MaxConditionPoints;
            InitializeMainData();
        }

        private void InitializeMainData()
        {
            _manager = GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ConstructionManager;
            PartPlacers = new List<ConstructionPartPlacer>(GetComponentsInChildren<ConstructionPartPlacer>());
            CustomPartsPlacers = new List<ConstructionCustomPartPlacer>(GetComponentsInChildren<ConstructionCustomPartPlacer>());
        }
        public string GetCommonId()
        {
            return _id;
        }
        /// <summary>
        /// Returns the object in the first placer that both accepts the given type and is occupied,
        /// or null if there is none.
        /// </summary>
        public ConstructionObject GetObjectInPlacerType(string placerType)
        {
            foreach (var placer in PartPlacers)
            {
                if (placer.CanPlaceHere(placerType) && placer.PlacedObject != null)
                {
                    return placer.PlacedObject;
                }
            }
            return null;
        }
        public void UpdateLinkToChild(ConstructionObject placingObject, int partPlacerId)
        {
            // Indices at or beyond the list size are ignored without any effect.
            if (PartPlacers.Count > partPlacerId)
            {
                ConstructionPartPlacer placerForSet = PartPlacers[partPlacerId];
                placerForSet.PlaceObject(placingObject);
            }
        }

        /// <summary>
        /// Creates the custom item's prefab under the placer, positions it, links it back to this
        /// construction and registers it in the placer's PlacedObjects.
        /// </summary>
        public ConstructionCustomObject PlaceCustomObject(ItemBase customItem, ConstructionCustomPartPlacer placer, Vector3? hitPoint = null)
        {
            var objectOnScene = AssetResourcesManager.InstantiateFromReferenceLocal(customItem.PrefabsProperties.Prefab, placer.gameObject, Vector3.zero, Vector3.one, Quaternion.identity);
            Vector3 localPos;
            if (hitPoint.HasValue)
            {
                var worldToLocalMatrix = placer.transform.worldToLocalMatrix;
                // The hit point is moved into the placer's local space and its z is dropped, so
                // the object sits on the placer's plane at the hit's x and y. For example, a local
                // hit of (0.3, 1.2, 0.05) places it at (0.3, 1.2, 0).
                localPos = worldToLocalMatrix.MultiplyPoint3x4(hitPoint.Value);
                objectOnScene.transform.localPosition = new Vector3(localPos.x, localPos.y, 0f);
            }
            else
            {
                objectOnScene.transform.localPosition = Vector3.zero;
            }
            var model = objectOnScene.GetComponent<ConstructionCustomObject>();
            model.Parent = this;
            // IndexOf gives -1 when the placer is not one of this construction's custom placers.
            model.ParentPlacerId = CustomPartsPlacers.IndexOf(placer);

            model.Initialize(customItem);
            SetCustomObjectToPlacer(placer, model);
            return model;
        }
        private void SetCustomObjectToPlacer(ConstructionCustomPartPlacer placer, ConstructionCustomObject customObject)
        {
            placer.PlacedObjects.Add(customObject);
        }

        public void PlaceCustomObjects(List<CustomConstructionObjectSaveModel> customConstructionSaveModels)
        {
            foreach (CustomConstructionObjectSaveModel objectModel in customConstructionSaveModels)
            {
                // Each saved ParentPlacerId must be a valid index into CustomPartsPlacers.
                var placerForSet = CustomPartsPlacers[objectModel.ParentPlacerId];
                var item = FactoryManager.ItemBasePool.GetItem(objectModel.TemplateName);
                // Entries whose template is unknown or has no prefab are skipped, and nothing is
                // given back for them.
                if (item != ItemBase.ItemBaseNull && !string.IsNullOrEmpty(item.PrefabsProperties.Prefab))
                {
                    var objectOnScene = AssetResourcesManager.InstantiateFromReferenceLocal(item.PrefabsProperties.Prefab, placerForSet.gameObject, Vector3.zero, Vector3.one, Quaternion.identity);
                    var model = objectOnScene.GetComponent<ConstructionCustomObject>();
                    try
                    {
                        model.SetModel(objectModel);
                        model.Parent = this;
                    }
                    catch (Exception e)
                    {
                        // If restoring the saved model throws, the new object is destroyed and one
                        // unit of the item goes to the player's inbox in its place.
                        Debug.LogError(e);
                        UnityEngine.Object.Destroy(model.gameObject);
                        TryAddItemToPlayerInbox(item);
                        continue;
                    }
                    SetCustomObjectToPlacer(placerForSet, model);
                }
            }
        }

        public void EnableConstructionMode(bool enable)
        {
            foreach (var placer in PartPlacers)
            {
                placer.EnableConstructionMode(enable);
            }
            foreach (var placer in CustomPartsPlacers)
            {
                placer.EnableConstructionMode(enable);
            }
        }

        private void SpawnCraftIngredients()
        {
            WorldItemObjectCreator objectCreator = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ItemCreationManager.WorldItemObjectCreator;
            if (_item != ItemBase.ItemBaseNull && _item.CraftProperties.Initialized)
            {
                foreach (var craftInfo in _item.CraftProperties.Recipe)
                {
                    // Same refund rule as the custom object: 80% of each recipe count, truncated,
                    // with a minimum of one.
                    objectCreator.DropOnGround(FactoryManager.ItemBasePool.GetItem(craftInfo.Key), Mathf.Max(1, (int)(craftInfo.Value * 0.8f)), CachedTransform.position);
                }
            }
        }
        private void DestroyCustomObjects()
        {
            foreach (var placer in CustomPartsPlacers)
            {
                placer.DestroyPlacedObjects();
            }
        }
        /// <summary>
        /// Same damage rule as the custom object: hp drops by DamagePoints × damage, any crowbar
        /// hit forces -1, and hp at or below zero triggers ManualDestroy.
        /// </summary>
        public void Hit(ItemBase item, float damage, Vector3? hitPos = null)
        {
            _currentHp -= item.BaseProperties.DamagePoints * damage;
            if (item.Names.Contains("crowbar"))
            {
                _currentHp = -1f;
            }
            if (_currentHp <= 0)
            {
                ManualDestroy();
            }
        }
        public MaterialType GetMaterialType()
        {
            // A substring test on the first name: any name containing "wood" counts as wood, and
            // everything else counts as stone.
            if (_item.Names[0].Contains("wood"))
                return MaterialType.Wood;
            return MaterialType.Stone;
        }

        public float GetCurrentHp()
        {
            return _currentHp;
        }
        public void SetCurrentHp(float hp)
        {
            _currentHp = hp;
        }
        public void SetMaxHp(float newHp)
        {
            _maxHp = newHp;
        }
        public float GetMaxHp()
        {
            return _maxHp;
        }
        public bool NeedShowDamage()
        {
            return true;
        }
        public TemplateBase GetTemplate()
        {
            return _item;
        }

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            ConstructionObjectSaveModel saveModel = new ConstructionObjectSaveModel();
            saveModel.Position = CachedTransform.position;
            saveModel.Rotation = CachedTransform.eulerAngles;
            saveModel.Id = _id;
            saveModel.BaseItemName = _item.Names[0];
            saveModel.ParentId = string.Empty;
            saveModel.ParentPlacerId = 0;
            // The parent id and placer index are kept only while the parent placer still has a
            // main object. Otherwise the piece saves as a root with an empty id and index 0.
            if(ParentPlacer != null  && ParentPlacer.MainObject != null)
            {
                saveModel.ParentId = ParentPlacer.MainObject.GetCommonId();
                saveModel.ParentPlacerId = ParentPlacer.PlacerId;
            }    
            saveModel.Hp = GetCurrentHp();

            saveModel.CustomObjects = new List<CustomConstructionObjectSaveModel>();
            foreach (var placer in CustomPartsPlacers)
            {
                foreach (var customObject in placer.PlacedObjects)
                {
                    // Destroyed Unity objects compare equal to null, so entries for removed custom
                    // objects are skipped.
                    if (customObject != null)
                    {
                        saveModel.CustomObjects.Add(customObject.GetModel() as CustomConstructionObjectSaveModel);
                    }
                }
            }
            return saveModel;
        }

        protected override void OnManualDestroy()
        {
            if (ParentPlacer != null)
            {
                ParentPlacer.ChildWasDestroyed();
            }
            // Custom objects on this piece's placers are torn down together with it.
            DestroyCustomObjects();
            _manager.RemoveConstructionObjectFromList(this);
            SpawnCraftIngredients();
            if (OnConstructionDestroy != null)
            {
                OnConstructionDestroy();
            }
            // Published as in OnInitialize, using the same position the ingredients were dropped
            // at.
            Controllers.MainManagers.EventBus.EventBus.Instance.Publish(Controllers.MainManagers.EventBus.Topic.EnvironmentChanged, new Controllers.MainManagers.EventBus.Messages.EnvironmentChangedMessage(CachedTransform.position));
        }

        private void TryAddItemToPlayerInbox(ItemBase item)
        {
            // Always one unit, matching the single object that failed to load.
            GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.PlayerController.InboxController.AddToInventory(item, 1);
        }
    }
}
