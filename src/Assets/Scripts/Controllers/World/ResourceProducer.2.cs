/*
 * Models a mineable world resource that holds a stock of items with amounts and hands parts of
 * that stock to the player when it is hit. Init must run first because it caches the player, the
 * object pool and the settings that Hit and the effects use. RestoreState then fills the stock,
 * either from a saved name-to-amount dictionary or by random rolls from the template for
 * ProducerType. GetPlacerState turns the stock back into that dictionary. Each successful hit
 * takes stock from one random entry, gives the items to the player and publishes events. When the
 * last entry runs out, the attached placer is told.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.MainManagers.EventBus;
using Assets.Scripts.Controllers.MainManagers.EventBus.Messages;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Spawn;
using Assets.Scripts.graphics.Effects;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Base;
using Assets.Scripts.Models.FactoryManager.TemplatesPools;
using Assets.Scripts.Models.GameSettings;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.Player.Inventory.ItemHolders;
using Assets.Scripts.UI.UiHelpScripts;
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Gameplay;
using Assets.Scripts.Models.FactoryManager;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Controllers.World
{
    public class ResourceProducer : HitableProducer
    {
        #region Fields

        /// <summary>
        /// Selects the template, decides whether wood or stone mining factors apply, and forms part
        /// of every effect prefab key.
        /// </summary>
        public ResourceProducerType ProducerType;
        public bool DebugMode;

        private PlayerViewController _player;
        private GameManager _gameManager;
        private Transform _cachedTransform;
        /// <summary>
        /// Set through SetCurrentPlacer; while it is null, running out of stock notifies no one.
        /// </summary>
        private ResourceProducerWorldPlacer _currentPlacer;

        private ObjectPoolController _poolController;
        private SettingsManager _settingsManager;

        #endregion

        #region ObjectControllerBase

        /// <summary>
        /// Each entry pairs an item with its remaining amount. Entries are removed when they run
        /// out, so an empty list means the producer is exhausted.
        /// </summary>
        public override List<KeyValuePair<ItemBase, int>> Products { get; set; }
        public override int ProductSize { get; set; }

        public int GlobalId { get; set; }
        public bool SelfDestroyWhenEmpty { get; set; }

        #endregion

        #region Interface

        public void Init()
        {
            _gameManager = GameManager.Instance;
            
            _player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            _cachedTransform = transform;
            _poolController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController;
            _settingsManager = GameManager.Instance.DataManager.ResourcesManager.SettingsManager;
        }

        /// <summary>
        /// A null savedState rolls a fresh random stock from the template; a saved one restores the
        /// amounts as they are. ProductSize is rolled again in both cases.
        /// </summary>
        public void RestoreState(Dictionary<string, int> savedState = null)
        {
            SetSettings(savedState);
        }

        public void SetCurrentPlacer(ResourceProducerWorldPlacer placer)
        {
            _currentPlacer = placer;
        }

        /// <summary>
        /// Keys are each item's first name, which is what SetSettings looks up through
        /// ItemBasePool.GetItem when restoring. Entries with no amount are left out. Two items
        /// sharing a first name would make Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, int> GetPlacerState()
        {
            var result = new Dictionary<string, int>();
            foreach (var kind in Products)
            {
                if (kind.Value > 0)
                {
                    result.Add(kind.Key.Names[0], kind.Value);
                }
            }

            return result;
        }

        /// <summary>
        /// Получить ресурс.
        /// </summary>
        /// <param name="weaponItem"></param>
        /// <param name="damageFactor"></param>
        public override void Hit(ItemBase weaponItem, float damageFactor, Vector3? hitPos = null)
        {
            // If the tool properties are not initialized, the hit is ignored silently, with no log
            // message.
            var miningItem = weaponItem.Weapon.HandyToolsProperties;

            if (miningItem.Initialized)
            {
                if (miningItem.IsMining)
                {
                    if (Products.Count > 0)
                    {
                        // The int overload of Random.Range excludes its upper bound, so idx always
                        // falls within the list.
                        var idx = UnityEngine.Random.Range(0, Products.Count);
                        var item = Products[idx];

                        var factor = ProducerType == ResourceProducerType.Tree ||
                                     ProducerType == ResourceProducerType.WoodLogs
                            ? miningItem.WoodMiningFactor
                            : miningItem.StoneMiningFactor;
                        // The per-hit amount is the base size scaled by the tool. For example,
                        // ProductSize 10 with factor 0.5 gives 5. Math.Round rounds halves to
                        // even, so 2.5 becomes 2. A small factor can give 0: ProductSize 3 with
                        // factor 0.1 gives 0.3, which rounds to 0.
                        var count = (int)Math.Round(ProductSize * factor);

                        var itemHolder = Produce(item, idx, count);

                        // Produce returns null for an entry without stock. A zero-amount holder is
                        // also skipped here, so the player gets no text, no events and no item.
                        if (itemHolder != null && itemHolder.Amount > 0)
                        {
                            _player.PlayerUiController.ShowItemAddedText(itemHolder);

                            MainManagers.EventBus.EventBus.Instance.Publish(Topic.OnResourceMining, new ResourceMiningMessage(itemHolder.Item, itemHolder.Amount));
                            MainManagers.EventBus.EventBus.Instance.Publish(Topic.RatingUpdate, new RatingChangeMessage("best_miner", itemHolder.Amount));
                            _player.InventoryController.PlayerInventory.AddItemOrDropToTheGround(itemHolder);
                            
                            // The mining effect needs a position, so hits without one play no
                            // effect.
                            if (hitPos != null)
                                PlayMineVfx(hitPos);
                        }
                    }
                    else
                    {
                        _player.PlayerUiController.ShowLogText(Localization.Get("ui-empty_resource"));
                    }
                }
                else
                {
                    _player.PlayerUiController.ShowLogText(Localization.Get("wrong_mining_instrument"));
                }
            }
        }

        public override MaterialType GetMaterialType()
        {
            if (ProducerType == ResourceProducerType.Tree ||
                     ProducerType == ResourceProducerType.WoodLogs)
            {
                return MaterialType.Wood;
            }

            return MaterialType.Stone;
        }

        /// <summary>
        /// Создает предмет для игрока.
        /// При вызове производится уменьшение запаса ресурса.
        /// </summary>
        /// <param name="item">Prefab ресурса</param>
        /// <param name="idx">Позиция в списке Resources</param>
        /// <param name="count">Запрашиваемое количество</param>
        public override ItemHolder Produce(KeyValuePair<ItemBase, int> item, int idx, int count)
        {
            // A request larger than the stock is cut down to what is left. For example, with 3
            // left and 5 requested, left becomes -2, count becomes 3, and the entry is removed.
            // The placer may be notified before the holder is created.
            if (item.Value > 0)
            {
                var left = item.Value - count;
                if (left <= 0)
                {
                    count = item.Value;
                    Products.RemoveAt(idx);
                    DestoroyEmptyIfNeeded();
                }
                else
                {
                    // KeyValuePair is immutable, so the entry is replaced with the reduced amount.
                    Products[idx] = new KeyValuePair<ItemBase, int>(item.Key, left);
                }

                return FactoryManager.ItemHolderFactory.CreateItemHolder(item.Key, count);
            }
            
            // An entry with zero or negative stock stays in the list. Only the emptiness check
            // runs, and no item is produced.
            DestoroyEmptyIfNeeded();
            return null;
        }

        #endregion

        #region IPoolObject

        public override void OnObjectPulled()
        {
        }

        public override void OnObjectGetFromPull()
        {
        }


		public override Transform GetCachedTransform()
        {
            return _cachedTransform;
        }

        #endregion

        #region Producer destroying

        /// <summary>
        /// Passes the template's SelfDestroyWhenEmpty flag so the placer can decide what to do with
        /// the empty producer.
        /// </summary>
        private void DestoroyEmptyIfNeeded()
        {
            if (_currentPlacer != null)
            {
                if (Products.Count <= 0)
                {
                    _currentPlacer.OnEmptyProducer(SelfDestroyWhenEmpty);
                }
            }
        }

        #endregion

        #region Settings

        private void SetSettings(Dictionary<string, int> products=null)
        {
            var template = FactoryManager.ResourceProducerTemplatesPool.GetTemplate(ProducerType);
            // The list is recreated, so calling this again discards any stock left from before.
            Products = new List<KeyValuePair<ItemBase, int>>();
            if (products != null)
            {
                foreach (var product in products)
                {
                    Products.Add(new KeyValuePair<ItemBase, int>(FactoryManager.ItemBasePool.GetItem(product.Key), product.Value));
                }
            }
            else
            {
                foreach (var kind in template.Resources)
                {
                    // The +1 makes Max inclusive, so Min 2 and Max 4 can roll 2, 3 or 4. Rolls of
                    // zero are not added, so a template-filled list holds only positive amounts.
                    var count = UnityEngine.Random.Range(kind.Value.Min, kind.Value.Max + 1);
                    if (count > 0)
                    {
                        Products.Add(new KeyValuePair<ItemBase, int>(FactoryManager.ItemBasePool.GetItem(kind.Key), count));
                    }
                }
            }
         
            ProductSize = UnityEngine.Random.Range(template.ProductSize.Min, template.ProductSize.Max + 1);
            SelfDestroyWhenEmpty = template.SelfDestroyWhenEmpty;
        }

        #endregion

        #region Particles

        private void PlayMineVfx(Vector3? hitPos)
        {
            // The particles for mining and destruction are both switched off by the same graphics
            // option.
            if (!_settingsManager.CurrentPreset.GraphicsSettings.ShowHitParticles)
                return;

            var vfx = GetVfx(ProducerType, ResourceProducerVfx.Mine);

            var vfxTransform = vfx.GetCachedTransform();

            // The player's yaw is turned by 180 degrees so the effect faces back toward the
            // player.
            var angles = _gameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform.eulerAngles;
            angles.y += 180;

            vfxTransform.position = hitPos.Value;
            vfxTransform.eulerAngles = angles;

            vfx.Play();
        }

        #endregion
        public void PlayDestroyVfx()
        {
            if (!_settingsManager.CurrentPreset.GraphicsSettings.ShowHitParticles)
                return;

            // These two producer types never play a destroy effect.
            if (ProducerType == ResourceProducerType.BlackEarth ||
                ProducerType == ResourceProducerType.ClayStone)
                return;

            var vfx = GetVfx(ProducerType, ResourceProducerVfx.Destroy);
            // The effect is raised one unit above the producer's origin.
            vfx.GetCachedTransform().position = _cachedTransform.position + Vector3.up;

            vfx.Play();
        }

        private PoolableParticleController GetVfx(ResourceProducerType resourceProducerType, ResourceProducerVfx vfxType)
        {
            // The enum names are joined into one string, for example Tree and Mine give
            // "VfxTreeMine". This string is used both as the pool key and as the prefab name.
            string key = string.Format("Vfx{0}{1}", resourceProducerType, vfxType);

            var vfx = _poolController.Pop(key);

            if (vfx == null)
            {
                // When the pool has nothing for the key, a new instance is created from the prefab
                // of the same name and initialized with that key.
                return CreateVfx(key);
            }
            return vfx.GetCachedTransform().GetComponent<PoolableParticleController>();
        }

        private PoolableParticleController CreateVfx(string prefabName)
        {
            var go = AssetResourcesManager.InstantiateFromReference(prefabName);
            var component = go.GetComponent<PoolableParticleController>();
            component.Initialize(prefabName);
            return component;
        }
    }
}
