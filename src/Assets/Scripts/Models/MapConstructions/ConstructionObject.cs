/*
 * Represents one placed building piece. It is set up either from a fresh template (OnInitialize)
 * or from a save model (SetBaseSaveModel), and both paths end in InitializeMainData, which
 * resolves the construction manager and collects the child placers where other pieces and custom
 * decorations attach. Hits lower its hit points, and at zero or below the piece tears itself down:
 * it notifies its parent placer, removes its decorations, deregisters from the manager, drops part
 * of its recipe and destroys its game object. GetBaseSaveModel writes the piece and its
 * decorations, and PlaceCustomObjects rebuilds the decorations on load.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.MapConstructions
{

    public class ConstructionObject : GameObjectMainComponent, IHitable
    {
        /// <summary>
        /// Set only in InitializeMainData, so DestroyConstructionObject and PlaceCustomObjects need
        /// one of the two initialize paths to have run first.
        /// </summary>
        private ConstructionManager _manager;
        private ItemBase _item;
        /// <summary>
        /// Other pieces store this value as ParentId in their own save models, so it must survive a
        /// save and load unchanged.
        /// </summary>
        private string _id;
        private float _maxHp;
        private float _currentHp;

        public ConstructionPartPlacer ParentPlacer { get; set; }
        int ParentPlacerId { get; set; }

        public List<ConstructionPartPlacer> PartPlacers { get; private set; }
        public List<ConstructionCustomPartPlacer> CustomPartsPlacers { get; private set; }
        
        protected override void OnInitialize(TemplateBase template)
        {
            // Only a fresh placement gets a new id; a loaded piece keeps the id from its save
            // model.
            _id = ConstructionManager.GenerateId();
            _item = template as ItemBase;
            _currentHp = _maxHp = _item.ConditionProperties.MaxConditionPoints; // MAX DURABILITY
            InitializeMainData();
        }

        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            var model = saveModel as ConstructionObjectSaveModel;

            _id = model.Id;
            _item = FactoryManager.ItemBasePool.GetItem(model.BaseItemName);
            // A saved Hp of zero or below counts as missing, so the piece starts at full
            // durability; for example, a saved 0 becomes MaxConditionPoints.
            _currentHp = model.Hp > 0 ? model.Hp : _item.ConditionProperties.MaxConditionPoints;
            _maxHp = _item.ConditionProperties.MaxConditionPoints; // MAX DURABILITY
            InitializeMainData();
        }

        private void InitializeMainData()
        {
            _manager = GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ConstructionManager;
            // The placers are captured once, in child hierarchy order. Save models store indices
            // into these lists, so the order of the children must match between save and load.
            PartPlacers = new List<ConstructionPartPlacer>(GetComponentsInChildren<ConstructionPartPlacer>());
            CustomPartsPlacers = new List<ConstructionCustomPartPlacer>(GetComponentsInChildren<ConstructionCustomPartPlacer>());
        }

        public string GetCommonId()
        {
            return _id;
        }

        /// <summary>
        /// Returns the first placer in list order that both accepts the type and already holds an
        /// object, or null if no placer does.
        /// </summary>
        public ConstructionObject GetObjectInPlacerType(string placerType)
        {
            foreach (var partPlacer in PartPlacers)
            {
                if (partPlacer.CanPlaceHere(placerType) && partPlacer.PlacedObject!=null)
                {
                    return partPlacer.PlacedObject;
                }
            }
            return null;
        }

        public void UpdateLinkToChild(ConstructionObject placingObject, int partPlacerId)
        {
            // An id at or above the placer count does nothing.
            if (PartPlacers.Count > partPlacerId)
            {
                var myPlacer = PartPlacers[partPlacerId];
                myPlacer.PlaceObject(placingObject);
            }
        }

        public ConstructionCustomObject PlaceCustomObject(ItemBase customItem, ConstructionCustomPartPlacer placer, Vector3? hitPoint)
        {
            var constructionObject = AssetResourcesManager.InstantiateFromReferenceLocal(
                customItem.PrefabsProperties.Prefab, placer.gameObject);
            if (hitPoint != null)
            {
                // The hit point is converted into the placer's local space, and z is dropped so
                // the decoration sits on the placer's plane; for example, a local point of (0.2,
                // 0.3, 0.05) becomes (0.2, 0.3, 0).
                var localPosition =  placer.transform.worldToLocalMatrix.MultiplyPoint3x4(hitPoint.Value);
                constructionObject.transform.localPosition = new Vector3(localPosition.x,localPosition.y,0); 
            }
            else
            {
                constructionObject.transform.localPosition = Vector3.zero; 
            }
           
            var constructionCustomObject = constructionObject.GetComponent<ConstructionCustomObject>();
            constructionCustomObject.Parent = this;
            // This index lets PlaceCustomObjects find the same placer on load, and it is -1 if the
            // placer is not in CustomPartsPlacers.
            constructionCustomObject.ParentPlacerId = CustomPartsPlacers.IndexOf(placer);
            constructionCustomObject.Initialize(customItem);
            SetCustomObjectToPlacer(placer, constructionCustomObject);
            return constructionCustomObject;
        }

        private void SetCustomObjectToPlacer(ConstructionCustomPartPlacer placer,ConstructionCustomObject customObject)
        {
            placer.PlacedObjects.Add(customObject);
        }

        /// <summary>
        /// Load path: each object gets its state through SetModel instead of Initialize, no hit
        /// point is applied, and every created object is registered with its save model in the
        /// manager's map.
        /// </summary>
        public void PlaceCustomObjects(List<CustomConstructionObjectSaveModel> customConstructionSaveModels)
        {
            foreach (var customConstructionSaveModel in customConstructionSaveModels)
            {
                var placer = CustomPartsPlacers[customConstructionSaveModel.ParentPlacerId];
                var customItem = FactoryManager.ItemBasePool.GetItem(customConstructionSaveModel.TemplateName);

                var constructionObject = AssetResourcesManager.InstantiateFromReferenceLocal(
                customItem.PrefabsProperties.Prefab, placer.gameObject);
                
                var constructionCustomObject = constructionObject.GetComponent<ConstructionCustomObject>();
                constructionCustomObject.SetModel(customConstructionSaveModel);
                constructionCustomObject.Parent = this;

                SetCustomObjectToPlacer(placer, constructionCustomObject);
                _manager.PlayerConstructionsManager.GameObjectWithSaveModels.Add(constructionObject, customConstructionSaveModel);
            }
        }

        public void EnableConstructionMode(bool enable)
        {
            foreach (var constructionPartPlacer in PartPlacers)
            {
                constructionPartPlacer.EnableConstructionMode(enable);
            }
            foreach (var customPartsPlacer in CustomPartsPlacers)
            {
                customPartsPlacer.EnableConstructionMode(enable);
            }
        }

        /// <summary>
        /// Teardown order: the parent is notified, the decorations go, the piece leaves the
        /// manager's list, ingredients drop at the current position, and Unity destroys the game
        /// object last.
        /// </summary>
        public void DestroyConstructionObject()
        {
            if (ParentPlacer != null)
            {
                ParentPlacer.ChildWasDestroyed();
            }
            
            DestroyCustomObjects();
            _manager.RemoveConstructionObjectFromList(this);
            SpawnCraftIngredients();
            Destroy(gameObject);
        }

        private void SpawnCraftIngredients()
        {
            var worldItemObjectCreator = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ItemCreationManager.WorldItemObjectCreator;
            if (_item != ItemBase.ItemBaseNull && _item.CraftProperties.Initialized)
            {
                foreach (var craftIngredient in _item.CraftProperties.Recipe)
                {
                    // Each ingredient is refunded at 80 percent of its recipe count, truncated but
                    // at least 1: a count of 5 gives 4, 3 gives 2, and 1 gives 1.
                    worldItemObjectCreator.DropOnGround(FactoryManager.ItemBasePool.GetItem(craftIngredient.Key),
                        Mathf.Max(1, (int)((float)craftIngredient.Value * 0.8f)), CachedTransform.position);
                }
            }
        }

        private void DestroyCustomObjects()
        {
            foreach (var constructionCustomPartPlacer in CustomPartsPlacers)
            {
                constructionCustomPartPlacer.DestroyPlacedObjects();
            }
        }

        public void Hit(ItemBase item, float damage, Vector3? hitPos = null)
        {
            // Damage is scaled by the hitting item's DamagePoints; for example, DamagePoints 10
            // with damage 1.5 removes 15 hit points.
            _currentHp -= item.BaseProperties.DamagePoints * damage;
            // Any item whose names contain "crowbar" forces hit points to -1, so it destroys the
            // piece in one hit whatever hit points remain.
            if (item.Names.Contains("crowbar"))
            {
                _currentHp=-1;
            }
            if (_currentHp <= 0)
            {
                DestroyConstructionObject();
            }
        }

        public MaterialType GetMaterialType()
        {
            // Only the first name is checked: a name containing "wood" gives Wood, and everything
            // else gives Stone.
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
            // No limit check or destruction happens here; a value at or below zero only destroys
            // the piece on its next Hit.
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
            var saveModel = new ConstructionObjectSaveModel();
            saveModel.Position= CachedTransform.position;
            saveModel.Rotation = CachedTransform.eulerAngles;
            saveModel.Id = _id;
            saveModel.BaseItemName = _item.Names[0];
            // These defaults mark a root piece, and they are replaced only when the parent placer
            // and its main object both exist.
            saveModel.ParentId = string.Empty;
            saveModel.ParentPlacerId = 0;
            if (ParentPlacer != null && ParentPlacer.MainObject!=null)
            {
                saveModel.ParentId = ParentPlacer.MainObject.GetCommonId();
                saveModel.ParentPlacerId = ParentPlacer.PlacerId;
            }

            saveModel.Hp = _currentHp;

            saveModel.CustomObjects = new List<CustomConstructionObjectSaveModel>();
            foreach (ConstructionCustomPartPlacer customPartsPlacer in CustomPartsPlacers)
            {
                foreach (ConstructionCustomObject placedObject in customPartsPlacer.PlacedObjects)
                {
                    // Null entries in PlacedObjects are skipped, so decorations that have been
                    // destroyed are not written.
                    if (placedObject != null)
                    {
                      saveModel.CustomObjects.Add(placedObject.GetModel() as CustomConstructionObjectSaveModel );
                    }
                }
            }
            return saveModel;
        }
    }
}
