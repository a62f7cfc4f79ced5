/*
 * A placeable object with hit points, built either fresh from an item template or restored from a
 * save model. Fresh objects get a new id and full HP; restored ones read id, transform, parent
 * links and HP from the save. Hits reduce HP, and at zero or below DestroyCustomObject drops part
 * of the recipe ingredients and removes the game object. GetBaseSaveModel writes back the same
 * fields that SetBaseSaveModel reads.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.MultiplayerWorld;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Assets.Scripts.Models.MapConstructions
{
    public class ConstructionCustomObject : GameObjectMainComponent, IHitable
    {
        /// <summary>
        /// Live parent link; the save reads its id from here, not from ParentObjectId.
        /// </summary>
        public ConstructionObject Parent { get; set; }
        /// <summary>
        /// Parent id and placer id as read from a save model.
        /// </summary>
        public string ParentObjectId { get; set; }
        public int ParentPlacerId { get; set; }
        
        private ItemBase _item;
        private string _id;
        private float _maxHp;
        private float _currentHp;

        protected override void OnInitialize(TemplateBase template)
        {
            _item = template as ItemBase;
            _id = ConstructionManager.GenerateId();
            // A newly placed object starts at full condition.
            _currentHp = _maxHp = _item.ConditionProperties.MaxConditionPoints;
        }

        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            CustomConstructionObjectSaveModel model = saveModel as CustomConstructionObjectSaveModel;
            CachedTransform.position = model.Position;
            CachedTransform.eulerAngles = model.Rotation;
            ParentObjectId = model.ParentId;
            ParentPlacerId = model.ParentPlacerId;

            _item = FactoryManager.ItemBasePool.GetItem(model.TemplateName);
            _id = model.Id;
            _maxHp = _item.ConditionProperties.MaxConditionPoints;
            // A saved HP of zero or below counts as unset, so the object comes back at full HP; a
            // saved 0 restores _maxHp.
            _currentHp = model.Hp > 0 ? model.Hp : _maxHp;
        }
        
        public string GetCommonId()
        {
            return _id;
        }

        public TemplateBase GetTemplate()
        {
            return _item;
        }

        public void DestroyCustomObject()
        {
            // Ingredients are dropped at the current position before the object is destroyed.
            SpawnCraftIngredients();
            Destroy(gameObject);
        }

        private void SpawnCraftIngredients()
        {
            WorldItemObjectCreator woic = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ItemCreationManager.WorldItemObjectCreator;
            
            if (_item != Items.ItemBase.ItemBaseNull && _item.CraftProperties.Initialized)
            {
                // Each ingredient drops 80% of its recipe count, truncated, with a minimum of one:
                // 5 gives 4, and 1 gives 0, raised to 1.
                foreach (var ing in _item.CraftProperties.Recipe)
                    woic.DropOnGround(FactoryManager.ItemBasePool.GetItem(ing.Key), Mathf.Max(1, (int) (ing.Value*0.8f)), CachedTransform.position);
            }
        }
        
        public void Hit(ItemBase item, float damage, Vector3? hitPos = null)
        {
            // The item's DamagePoints scales the damage factor: DamagePoints 10 with damage 0.5
            // removes 5 HP.
            _currentHp -= item.BaseProperties.DamagePoints * damage;

            //Crowbars need to be able to remove anything.
            if (item.Names.Contains("crowbar"))
                _currentHp = -1f;

            // Reaching exactly zero also destroys the object.
            if (_currentHp <= 0)
                DestroyCustomObject();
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
            // Current HP is left unchanged and is not clamped to the new maximum.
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
            return new CustomConstructionObjectSaveModel
            {
                Id = _id,
                TemplateName = _item.Names[0],
                Position = CachedTransform.position,
                Rotation = CachedTransform.eulerAngles,
                ParentId = Parent != null ? Parent.GetCommonId() : string.Empty,
                ParentPlacerId = Parent != null ? ParentPlacerId : 0,
                Hp = GetCurrentHp()
            };
        }
    }
}
