/*
 * Represents a piece attached to a construction's custom placer, with its own hit points, save
 * data and teardown. A new piece gets a fresh id and takes the template's max condition as both
 * its max and current hp. A piece loaded from a save model gets back its transform, ids and hp
 * instead. Hits subtract damage and destroy the piece at zero or below, and destruction drops part
 * of the item's crafting recipe on the ground at its position.
 */
using Controllers;
using Controllers.World.Base;
using Models.Items;
using Models.Interactive;
using Models.MultiplayerWorld;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Models.MapConstructions
{
    public class ConstructionCustomObject : GameObjectMainComponent, IHitable
    {
        /// <summary>
        /// ConstructionObject sets this when placing or loading, and saving reads the parent id
        /// from here rather than from ParentObjectId.
        /// </summary>
        public ConstructionObject Parent { get; set; }
        public string ParentObjectId { get; set; }
        /// <summary>
        /// Index into the parent's CustomPartsPlacers list; it is written to saves only when Parent
        /// is set, otherwise 0 is stored.
        /// </summary>
        public int ParentPlacerId { get; set; }

        private ItemBase _item;
        private string _id;
        private float _maxHp;
        private float _currentHp;

        protected override void OnInitialize(TemplateBase template)
        {
            _item = template as ItemBase;
            _id = ConstructionManager.GenerateId();
            _currentHp = _maxHp = _item.ConditionProperties.MaxConditionPoints;
        }
        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            CustomConstructionObjectSaveModel realModel = saveModel as CustomConstructionObjectSaveModel;
            CachedTransform.position = realModel.Position;
            CachedTransform.eulerAngles = realModel.Rotation;
            ParentObjectId = realModel.ParentId;
            ParentPlacerId = realModel.ParentPlacerId;

            _item = FactoryManager.ItemBasePool.GetItem(realModel.TemplateName);
            _id = realModel.Id;
            _maxHp = _item.ConditionProperties.MaxConditionPoints;
            // A saved hp of zero or less loads as full health.
            _currentHp = realModel.Hp > 0 ? realModel.Hp : _maxHp;
        }

        public string GetCommonId()
        {
            return _id;
        }
        public TemplateBase GetTemplate()
        {
            return _item;
        }
        private void SpawnCraftIngredients()
        {
            var objectCreator = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ItemCreationManager.WorldItemObjectCreator;
            if (_item != ItemBase.ItemBaseNull && _item.CraftProperties.Initialized)
            {
                foreach (var craftInfo in _item.CraftProperties.Recipe)
                {
                    // Each ingredient returns 80% of its recipe count, truncated, with a minimum
                    // of one: 5 gives 4, 3 gives 2.4 and so 2, and 1 gives 0.8, then 0, raised to
                    // 1.
                    objectCreator.DropOnGround(FactoryManager.ItemBasePool.GetItem(craftInfo.Key), Mathf.Max(1, (int)(craftInfo.Value * 0.8f)), CachedTransform.position);
                }
            }     
        }

        /// <summary>
        /// Hp drops by the weapon's DamagePoints times the multiplier, so 10 × 1.5 removes 15. An
        /// item with the name "crowbar" forces hp to -1, so a single crowbar hit always destroys
        /// the object.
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
            return MaterialType.Wood;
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

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            CustomConstructionObjectSaveModel objectToSave = new CustomConstructionObjectSaveModel();
            objectToSave.Id = _id;
            // Only the first name is stored, and loading looks the template up by it in
            // ItemBasePool.
            objectToSave.TemplateName = _item.Names[0];
            objectToSave.Position = CachedTransform.position;
            objectToSave.Rotation = CachedTransform.eulerAngles;
            objectToSave.ParentId = Parent == null ? string.Empty : Parent.GetCommonId();
            objectToSave.ParentPlacerId = Parent == null ? 0 : ParentPlacerId;
            objectToSave.Hp = GetCurrentHp();

            return objectToSave;
        }

        protected override void OnManualDestroy()
        {
            SpawnCraftIngredients();
        }
    }
}
