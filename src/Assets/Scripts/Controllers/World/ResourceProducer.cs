/*
 * Mineable world resource such as a tree, logs or stone, holding a list of items and their counts
 * drawn from the template for its ProducerType. Initialize caches the player, the pool, the
 * settings and the template, and must run before RestoreState. RestoreState fills the products
 * from saved counts or randomly from the template. Each Hit with a mining tool takes a random
 * product and removes up to ProductSize scaled by the tool's wood or stone factor. It then gives
 * the items to the inventory, publishes mining and rating events and plays pooled particles. When
 * the last product is gone, the placer set through SetCurrentPlacer is notified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.World.Base;
using Controllers.World.Spawn;
using Models;
using Models.Base;
using Models.GameSettings;
using Models.Items;
using Models.Interactive.Interfaces;
using UnityEngine;

namespace Controllers.World
{
    public class ResourceProducer : HitableProducer, IWorldHint
    {
        /// <summary>
        /// Selects the template, the tool factor used in Hit, the material type and the particle
        /// prefab names.
        /// </summary>
        public ResourceProducerType ProducerType;
        public bool DebugMode;

        private PlayerViewController _player;
        private GameManager _gameManager;
        private Transform _cachedTransform;
        private ProducerTemplate _template;
        private ResourceProducerWorldPlacer _currentPlacer;
        private ObjectPoolController _poolController;
        private SettingsManager _settingsManager;

        /// <summary>
        /// Each pair is an item and how many remain; a pair is removed once it is used up.
        /// </summary>
        public override List<KeyValuePair<ItemBase, int>> Products { get; set; }
        /// <summary>
        /// Base amount per hit before the tool factor is applied; SetSettings rolls it from the
        /// template range.
        /// </summary>
        public override int ProductSize { get; set; }
        public int GlobalId { get; set; }
        /// <summary>
        /// Taken from the template on each restore and passed to the placer when the producer runs
        /// out.
        /// </summary>
        public bool SelfDestroyWhenEmpty { get; set; }
        
        public void Initialize()
        {
            _gameManager = GameManager.Instance;
            _player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            _cachedTransform = transform;
            _poolController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController;
            _settingsManager = GameManager.Instance.DataManager.ResourcesManager.SettingsManager;
            _template = FactoryManager.ResourceProducerTemplatesPool.GetTemplate(ProducerType);
        }

        /// <summary>
        /// Null rolls fresh random products; output from GetPlacerState restores saved counts.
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
        /// Keys items by their first name, which is the key SetSettings resolves through the item
        /// pool; pairs at zero are left out.
        /// </summary>
        public Dictionary<string, int> GetPlacerState()
        {
            var products = new Dictionary<string, int>();
            foreach (var product in Products)
            {
                if (product.Value > 0)
                {
                    products.Add(product.Key.Names[0], product.Value);
                }
            }

            return products;
        }

        public override void Hit(ItemBase weaponItem, float damageFactor, Vector3? hitPos = null)
        {
            //не наносим урон, если нет инструмента 
            var weaponHandy = weaponItem.Weapon.HandyToolsProperties;
            // A weapon without initialized tool properties returns silently and shows no message.
            if (!weaponHandy.Initialized)
            {
                return;
            }

            //не наносим урон, если неправильный  инструмент
            if (!weaponHandy.IsMining)
            {
                _player.PlayerUiController.ShowLogText(Localization.Get("wrong_mining_instrument"));
                return;
            }

            if (Products.Count > 0)
            {
                // The product is picked uniformly; the int overload of Range excludes its max, so
                // idx is always in range.
                var idx = UnityEngine.Random.Range(0, Products.Count);
                var itemPair = Products[idx];
                var factor = ProducerType == ResourceProducerType.Tree || ProducerType == ResourceProducerType.WoodLogs
                    ? weaponHandy.WoodMiningFactor
                    : weaponHandy.StoneMiningFactor;
                // Example: ProductSize 3 with factor 1.5 gives 4.5, which Math.Round rounds to the
                // even value 4. A factor of 0 gives 0, so nothing is added.
                var produceSize = (int) Math.Round(ProductSize * factor);
                //получаем предметы
                var produce = Produce(itemPair, idx, produceSize);
                //не выводим сообжение о пополнении инвентаря захваченными предметами если предметы 0шт
                if (produce != null && produce.Amount > 0)
                {
                    _player.PlayerUiController.ShowItemAddedText(produce);
                    
                    EventBus.Instance.Publish(Topic.OnResourceMining,
                        new ResourceMiningMessage(produce.Item, produce.Amount));
                    EventBus.Instance.Publish(Topic.RatingUpdate,
                        new RatingChangeMessage("best_miner", produce.Amount));
                    
                    _player.GlobalPlayer.InventoryController.PlayerInventory.AddItemOrDropToTheGround(produce);
                    // Particles play only when a hit position was given.
                    if (hitPos.HasValue)
                        PlayMineVfx(hitPos);
                }
            }
            else
            {
                //сообщаем, что ресурса больше нет
                _player.PlayerUiController.ShowLogText(Localization.Get("ui-empty_resource"));
            }
        }


        public override MaterialType GetMaterialType()
        {
            if (ProducerType == ResourceProducerType.Tree || ProducerType == ResourceProducerType.WoodLogs)
            {
                return MaterialType.Wood;
            }
            else
            {
                return MaterialType.Stone;
            }
        }

        public override ItemHolder Produce(KeyValuePair<ItemBase, int> item, int idx, int count)
        {
            if (item.Value > 0)
            {
                // Example: with 5 left and a count of 4, one item stays in place; with 5 left and
                // a count of 7, diff is -2, so only 5 are given out and the pair is removed.
                var diff = item.Value - count;
                if (diff <= 0)
                {
                    count = item.Value;
                    // Removing by index shifts the later pairs, so idx must come from the same
                    // list state as item, as it does in Hit.
                    Products.RemoveAt(idx);
                    //если предметов не осталось сигнализируем о том что пора удалиться плейсеру
                    DestoroyEmptyIfNeeded();
                }
                else
                {
                    Products[idx] = new KeyValuePair<ItemBase, int>(item.Key, diff);
                }

                return FactoryManager.ItemHolderFactory.CreateItemHolder(item.Key, count);
            }
            // A pair already at zero produces nothing, and the placer is still checked in case the
            // list is empty.
            DestoroyEmptyIfNeeded();


            return null;
        }

        public string GetHint()
        {
            return Localization.Get(_template.LocalizedName);
        }
        
        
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


        private void DestoroyEmptyIfNeeded()
        {
            //если есть плейсер и продуктов больще нет, уведомляем плейсер
            if (_currentPlacer != null && Products.Count <= 0)
            {
                // With no placer set, an empty producer stays in place, and later hits show the
                // empty-resource message.
                _currentPlacer.OnEmptyProducer(SelfDestroyWhenEmpty);
            }
        }

        private void SetSettings(Dictionary<string, int> products = null)
        {
            // Always replaces the list, dropping any products left from before.
            Products = new List<KeyValuePair<ItemBase, int>>();
            //если есть готовое - ставим продукты, иначе - дефолтные
            if (products != null)
            {
                foreach (var pair in products)
                {
                    Products.Add(new KeyValuePair<ItemBase, int>(FactoryManager.ItemBasePool.GetItem(pair.Key), pair.Value));
                }
            }
            else
            {
                foreach (var pair in _template.Resources)
                {
                    // Max + 1 makes the template's Max inclusive; for example, Min 0 and Max 2
                    // yield 0, 1 or 2, and a roll of 0 leaves that item out.
                    var prodCount = UnityEngine.Random.Range(pair.Value.Min, pair.Value.Max + 1);
                    if (prodCount > 0)
                    {
                        Products.Add(new KeyValuePair<ItemBase, int>(FactoryManager.ItemBasePool.GetItem(pair.Key), prodCount));
                    }
                }
            }

            // Rolled on every restore, including when saved products are restored, so the per-hit
            // size is not carried across saves.
            ProductSize = UnityEngine.Random.Range(_template.ProductSize.Min, _template.ProductSize.Max + 1);

            SelfDestroyWhenEmpty = _template.SelfDestroyWhenEmpty;
        }
        
        private void PlayMineVfx(Vector3? hitPos)
        {
            if (!_settingsManager.CurrentPreset.GraphicsSettings.ShowHitParticles)
                return;
            var vfx = GetVfx(this.ProducerType, ResourceProducerVfx.Mine);
            var vfxTransform = vfx.GetCachedTransform();
            var playerEuler = _gameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform.eulerAngles;
            // Turning the player's yaw by 180 degrees points the effect back toward the player.
            playerEuler.y += 180;
            vfxTransform.position = hitPos.Value;
            vfxTransform.eulerAngles = playerEuler;
            vfx.Play();
        }

        public void PlayDestroyVfx()
        {
            if (!_settingsManager.CurrentPreset.GraphicsSettings.ShowHitParticles)
                return;
            // These two types play no destroy effect.
            if (ProducerType == ResourceProducerType.BlackEarth || ProducerType == ResourceProducerType.ClayStone)
                return;
            var vfx = GetVfx(this.ProducerType, ResourceProducerVfx.Destroy);
            if (vfx != null)
            {
                // Placed one unit above the producer's pivot.
                vfx.GetCachedTransform().position = _cachedTransform.position + Vector3.up;
                vfx.Play();
            }

        }
        
        private PoolableParticleController GetVfx(ResourceProducerType resourceProducerType, ResourceProducerVfx vfxType)
        {
            // Global variants reuse the particle prefabs of their base type.
            if (resourceProducerType == ResourceProducerType.GlobalStone)
            {
                resourceProducerType = ResourceProducerType.Stone;
            }
            if (resourceProducerType == ResourceProducerType.GlobalWoodLog)
            {
                resourceProducerType = ResourceProducerType.WoodLogs;
            }
            if (resourceProducerType == ResourceProducerType.GlobalBlackEarth)
            {
                resourceProducerType = ResourceProducerType.BlackEarth;
            }
            // For example, Stone with Mine gives "VfxStoneMine", a name used both as the pool key
            // and as the asset reference.
            var prefabName = $"Vfx{resourceProducerType}{vfxType}";
            var vfx = _poolController.Pop(prefabName);
            if (vfx == null)
            {
                // On a pool miss a new instance is created; this returns null if the reference
                // cannot be instantiated.
                return CreateVfx(prefabName);
            }

            return vfx.GetCachedTransform().GetComponent<PoolableParticleController>();
        }

        private PoolableParticleController CreateVfx(string prefabName)
        {
            var go = AssetResourcesManager.InstantiateFromReference(prefabName, null, false);
            if (go != null)
            {
                var pooledEffect = go.GetComponent<PoolableParticleController>();
                // Initialized with the same name that Pop uses as its pool key.
                pooledEffect.Initialize(prefabName, null);
                return pooledEffect;
            }

            return null;
        }
    }
}
