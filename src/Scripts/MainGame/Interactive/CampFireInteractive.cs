using Assets.Scripts.Controllers;
using Assets.Scripts.UI.InventoryControllers;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive
{
    public class CampFireInteractive : MonoBehaviour, IDestructibleThing, IInventoryThing, IBaseInteractive, IMoveable
    {
        public ParticleSystem SmokeParticles;
        public GameObject LightGameObject;
        public ItemHolder CurrentFuel;
        public GameObject CampFirePanelPrefab;
        public float StrengthPoints;

        public InventoryBase SourceInventory = new InventoryBase();
        public InventoryBase DestinationInventory = new InventoryBase();

        Transform _oldParentTransform;
        GameManager _gameManager;
        ItemConvertPanel _panel;
        float _maxHp;
        float _energyAccumulated;
        float _currentBurnTime;
        float _currentBurnOutTime;
        bool _isBurning;

        void Start()
        {
            _gameManager = FindObjectOfType<GameManager>();

            _panel = _gameManager.DisplayManager.ShowView(CampFirePanelPrefab, null) as ItemConvertPanel;

            //Cooking panel component
            SourceInventory.MaxSlotsAmount = 2;
            DestinationInventory.MaxSlotsAmount = 2;
            SourceInventory.Init();
            DestinationInventory.Init();

            _panel.InputInventory = SourceInventory;
            _panel.OutputInventory = DestinationInventory;
            _panel.Init(_gameManager);

            _panel.Hide();
            UIEventListener.Get(_panel.StartConvertButton).onClick += StartFire;
            UIEventListener.Get(_panel.StopConvertButton).onClick += StopFire;

            LightGameObject.SetActive(false);
            _maxHp = StrengthPoints;
        }

        void Update()
        {
            if (_isBurning)
            {
                _currentBurnTime += Time.deltaTime;

                if (_currentBurnTime >= _currentBurnOutTime)
                {
                    _energyAccumulated += CurrentFuel.Item.EnergyOfBurning;
                    RefreshCooking();
                    CurrentFuel = null;
                    _currentBurnTime = 0;
                    _isBurning = false;
                    SmokeParticles.Stop();
                    LightGameObject.SetActive(false);
                    StartFire();
                }
            }
        }

        public void StartFire(GameObject go = null)
        {
            if (_isBurning) return;

            if (CurrentFuel != null && CurrentFuel.Amount > 0)
            {
                _currentBurnOutTime = CurrentFuel.Item.TimeOfBurning;
                _isBurning = true;
                SmokeParticles.Play();
                LightGameObject.SetActive(true);
                return;
            }

            //Get wood
            for (int i = 0; i < SourceInventory.Slots.Count; i++)
            {
                ItemHolder item = SourceInventory.Slots[i];
                if (item != null && item.Item is Assets.Scripts.Models.Items.Resource.WoodResource && item.Amount > 0)
                {
                    if (CurrentFuel == null || CurrentFuel.Amount == 0)
                    {
                        CurrentFuel = new ItemHolder(item.Item as Assets.Scripts.Models.Items.Resource.WoodResource, 1);
                        item.ChangeAmount(-1);
                        _currentBurnOutTime = CurrentFuel.Item.TimeOfBurning;
                        if (item.Amount == 0)
                        {
                            SourceInventory.Slots[i] = null;
                        }

                        _panel.Refresh();
                        _isBurning = true;
                        SmokeParticles.Play();
                        LightGameObject.SetActive(true);
                        return;
                    }
                }
            }
        }

        public void StopFire(GameObject go = null)
        {
            _isBurning = false;
            SmokeParticles.Stop();
            LightGameObject.SetActive(false);
        }

        void RefreshCooking()
        {
            bool hasAnythingForCook = false;
            //Get energy and spend it for cooking if any
            for (int i = 0; i < SourceInventory.Slots.Count; i++)
            {
                ItemHolder item = SourceInventory.Slots[i];
                if (item != null && item.Amount > 0 && item.Item.CookingResult != null && item.Item.ItemConverterType == Items.ItemConverterTypes.Cooking)
                {
                    hasAnythingForCook = true;
                    if (item.Item.EnergyToCook < _energyAccumulated)
                    {
                        _energyAccumulated -= item.Item.EnergyToCook;
                        item.ChangeAmount(-1);
                        foreach (KeyValuePair<Assets.Scripts.Models.Items.ItemBase, int> cookingItemHolder in item.Item.CookingResult)
                        {
                            PlaceResult(new ItemHolder(cookingItemHolder.Key, cookingItemHolder.Value));
                        }
                        if (item.Amount == 0)
                        {
                            SourceInventory.Slots[i] = null;
                        }

                        _panel.Refresh();
                    }
                }
            }

            //Destroy all energy if no need to cook anything
            if (!hasAnythingForCook)
            {
                _energyAccumulated = 0;
            }
        }

        void PlaceResult(ItemHolder itemHolder)
        {
            DestinationInventory.Add(itemHolder);
            _panel.Refresh();
        }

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

            return true; //Return true if in hand should display hit animation
        }

        public void Hit(ItemHolder item)
        {
            StrengthPoints -= item.Item.DamagePoints;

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

        public List<InventoryBase> GetInventoryList()
        {
            return new List<InventoryBase> { SourceInventory, DestinationInventory };
        }

        public void SetInventoryList(List<InventoryBase> inventoryList)
        {
            if (inventoryList != null && inventoryList.Count > 0)
            {
                SourceInventory = inventoryList[0];
                DestinationInventory = inventoryList[1];
            }
        }

        // IMoveable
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

        void SelfDestroy()
        {
            Destroy(gameObject);
        }
    }
}
