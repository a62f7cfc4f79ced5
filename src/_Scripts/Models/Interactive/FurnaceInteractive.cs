using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.Items.Resource;
using Assets.Scripts.UI.InventoryControllers;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive
{
    public class FurnaceInteractive : MonoBehaviour, IDestructibleThing, IInventoryThing, IBaseInteractive, IMoveable
    {
        // PUBLIC
        /// <summary>
        /// Частицы дыма
        /// </summary>
        public ParticleSystem SmokeParticles;

        /// <summary>
        /// Дрова
        /// </summary>
        public GameObject Woods;

        /// <summary>
        /// Источник света
        /// </summary>
        public GameObject LightGameObject;

        /// <summary>
        /// Инвентарь со входными ресурсами
        /// </summary>
        public InventoryBase SourceInventory = new InventoryBase();

        /// <summary>
        /// Инвентарь с выходными ресурсами
        /// </summary>
        public InventoryBase DestinationInventory = new InventoryBase();

        /// <summary>
        /// Текущий топливный сток
        /// </summary>
        public ItemHolder CurrentFuel;

        /// <summary>
        /// Префаб UI-панели инвентаря
        /// </summary>
        public GameObject FurnacePanelPrefab;

        /// <summary>
        /// Прочность
        /// </summary>
        public float StrengthPoints;

        // PRIVATE

        private float _maxHp;
        private GameManager _gameManager;
        private ItemConvertPanel _panel;
        private Transform _oldParentTransform;

        /// <summary>
        /// Накопленная энергия горения
        /// </summary>
        private float _energyAccumulated;

        /// <summary>
        /// Текущее время горения
        /// </summary>
        private float _currentBurnTime;

        /// <summary>
        /// Длительность горения
        /// </summary>
        private float _currentBurnOutTime;

        /// <summary>
        /// Горит?
        /// </summary>
        private bool _isBurning;

        /// <summary>
        /// Инициализирован?
        /// </summary>
        private bool _isInitialized;


        private void Start()
        {
            _gameManager = FindObjectOfType<GameManager>();

            _panel = _gameManager.DisplayManager.ShowView(FurnacePanelPrefab) as ItemConvertPanel;
            SourceInventory.MaxSlotsAmount = 4;
            DestinationInventory.MaxSlotsAmount = 4;
            SourceInventory.Init();
            DestinationInventory.Init();
            _panel.InputInventory = SourceInventory;
            _panel.OutputInventory = DestinationInventory;
            _panel.Init(_gameManager);

            _panel.Hide();

            UIEventListener.Get(_panel.StartConvertButton).onClick += StartFire;
            UIEventListener.Get(_panel.StopConvertButton).onClick += StopFire;

            // По умолчанию выключен
            LightGameObject.SetActive(false);

            _maxHp = StrengthPoints;
            _isInitialized = true;
        }

        private void Update()
        {
            if (!_isInitialized)
                return;

            if (_isBurning)
            {
                _currentBurnTime += Time.deltaTime;
                if (_currentBurnTime >= _currentBurnOutTime)
                {
                    _energyAccumulated += CurrentFuel.Item.EnergyOfBurning;
                    RefreshCooking();

                    CurrentFuel = null;
                    _currentBurnTime = 0f;
                    _isBurning = false;
                    SmokeParticles.Stop();
                    Woods.SetActive(false);
                    LightGameObject.SetActive(false);
                    StartFire();
                }
            } 
            
        }

        /// <summary>
        /// Метод для быстрого старта горения
        /// </summary>
        /// <param name="go"></param>
        public void StartFire(GameObject go = null)
        {
            // Если уже горит, то и не наступаем
            if (_isBurning)
                return;

            // Есть топлный сток текущий?
            if (CurrentFuel != null && CurrentFuel.Amount > 0)
            {
                // Устанавливаем время горения
                _currentBurnOutTime = CurrentFuel.Item.TimeOfBurning;
                // Объявляем, что горим
                _isBurning = true;
                SmokeParticles.Play();
                // Активируем дрова
                Woods.SetActive(true);
                // Активируем источник света
                LightGameObject.SetActive(true);
            }
            else
            {
                // Ищем в инвентаре подход щее по условиям топливо
                for (int i = 0; i < SourceInventory.Slots.Count; i++)
                {
                    var slotItemHolder = SourceInventory.Slots[i];
                    if (slotItemHolder != null && slotItemHolder.Item is WoodResource && slotItemHolder.Amount > 0)
                    {
                        // Нашли топливо
                        if (CurrentFuel == null || CurrentFuel.Amount == 0)
                        {
                            // Вытягивается по одной единице топлива из определённого слота
                            CurrentFuel = new ItemHolder(slotItemHolder.Item as WoodResource, 1);
                            slotItemHolder.ChangeAmount(-1);
                            _currentBurnOutTime = CurrentFuel.Item.TimeOfBurning;
                            if (slotItemHolder.Amount == 0)
                                SourceInventory.Slots[i] = null;

                            _panel.Refresh();

                            // Объявляем, что горим
                            _isBurning = true;
                            SmokeParticles.Play();
                            // Активируем дрова
                            Woods.SetActive(true);
                            // Активируем источник света
                            LightGameObject.SetActive(true);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Метод для быстрого прекращения горения
        /// </summary>
        /// <param name="go"></param>
        public void StopFire(GameObject go = null)
        {
            _isBurning = false;
            SmokeParticles.Stop();
            // Деактивируем дрова
            Woods.SetActive(false);
            // Деактивируем источник света
            LightGameObject.SetActive(false);
        }

        /// <summary>
        /// Метод для обработки готовящейся еды
        /// </summary>
        private void RefreshCooking()
        {
            bool foodAvailable = false;
            for (int i = 0; i < SourceInventory.Slots.Count; i++)
            {
                var slotItemHolder = SourceInventory.Slots[i];
                if (slotItemHolder != null && slotItemHolder.Amount > 0 &&
                    slotItemHolder.Item.CookingResult != null &&
                    slotItemHolder.Item.ItemConverterType == ItemConverterType.Furnace)
                {
                    foodAvailable = true;

                    if (slotItemHolder.Item.EnergyToCook < _energyAccumulated)
                    {
                        _energyAccumulated -= slotItemHolder.Item.EnergyToCook;
                        // Обычно на единицу входящего продукта приходится одна единица уходящего, но существуют продукты с соотношением 1:3 и в подобных случаях выводится три единицы
                        slotItemHolder.ChangeAmount(-1);
                        foreach (var cookingResult in slotItemHolder.Item.CookingResult)
                        {
                            PlaceResult(new ItemHolder(cookingResult.Key, cookingResult.Value));
                        }

                        if (slotItemHolder.Amount == 0)
                            SourceInventory.Slots[i] = null;

                        _panel.Refresh();
                    }
                }
            }

            // Если в слотах еды не нашлось, то и энергия приготовления тоже заканчивается
            if (!foodAvailable)
                _energyAccumulated = 0;
        }

        /// <summary>
        /// Установить награду
        /// </summary>
        /// <param name="itemHolder"></param>
        private void PlaceResult(ItemHolder itemHolder)
        {
            DestinationInventory.Add(itemHolder);
            _panel.Refresh();
        }

        /// <summary>
        /// Использовать объект
        /// </summary>
        /// <returns></returns>
        public bool Use()
        {
            if (!_panel.IsShowing)
            {
                _panel.Show();
                _panel.Refresh();
            }
            else
            {
                _panel.Hide();
            }

            return true;
        }

        /// <summary>
        /// Повреждение объекта
        /// </summary>
        /// <param name="item"></param>
        public void Hit(ItemHolder item)
        {
            StrengthPoints -= item.Item.DamagePoints;

            if (StrengthPoints <= 0f)
            {
                SelfDestroy();
            }
        }

        /// <summary>
        /// Рассчитать исключительно остаток HP
        /// </summary>
        public float GetHp()
        {
            return StrengthPoints;
        }

        /// <summary>
        /// Узнать макимальное кол-во HP
        /// </summary>
        /// <returns></returns>
        public float GetMaxHp()
        {
            return _maxHp;
        }

        /// <summary>
        /// Забираем все ресурсы внутренностей
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<InventoryBase> GetInventoryList()
        {
            return new System.Collections.Generic.List<InventoryBase> { SourceInventory, DestinationInventory };
        }

        /// <summary>
        /// Устанавливаем существующим ресурсам отображение в инвентаре конкретного объекта
        /// </summary>
        public void SetInventoryList(System.Collections.Generic.List<InventoryBase> inventoryList)
        {
            if (inventoryList != null && inventoryList.Count > 0)
            {
                SourceInventory = inventoryList[0];
                DestinationInventory = inventoryList[1];
            }
        }

        /// <summary>
        /// Самоуничтожение объекта
        /// </summary>
        private void SelfDestroy()
        {
            Destroy(gameObject);
        }

        public bool Grab(PlayerViewController player)
        {
            _oldParentTransform = transform.parent;
            transform.parent = player.DropObjectSpawnPlace.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            GetComponent<Rigidbody>().isKinematic = true;
            return true;
        }

        public bool Place()
        {
            transform.parent = _oldParentTransform;
            GetComponent<Rigidbody>().isKinematic = false;
            return true;
        }
    }
}
