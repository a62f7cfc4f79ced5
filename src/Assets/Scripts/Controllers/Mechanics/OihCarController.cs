/*
 * Runs one drivable car: Init wires up the physics and audio components, a trunk inventory,
 * per-part condition tables and a hood controller, and SetCarData and GetModel move that state to
 * and from a CarSaveModel. Each frame, Update checks whether the player's CarController refers to
 * this car. If not, it holds the car with light braking and counts how long it has been tipped
 * over. If so, it turns AccelModifier and SteeringModifier into clamped inputs, burns fuel, wears
 * parts and moves the dashboard needles. Init must run first, because Update does nothing until
 * _initialized is set and SetCarData writes into tables that Init creates.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Ui;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.HUD;
using Assets.Scripts.WindowsControllers;
using EVP;
using UnityEngine;

namespace Assets.Scripts.Controllers.Mechanics
{
    public class OihCarController : MonoBehaviour, IBaseInteractive
    {
        public Light CarHeadlight;
        public GameObject CarHeadlightGo;
        public Transform SteeringWheelObject;
        public GameObject TrunkObject;
        public GameObject HoodObject;
        public Transform SpeedArrow;
        public Transform GasLevelArrow;
        public Transform RpmArrow;
        /// <summary>
        /// Fuel in the same absolute units as MaxGasLevel, which Init fixes at 60; Init also turns
        /// this value into the Gasoline condition percentage.
        /// </summary>
        public float InitGasLevel;
        /// <summary>
        /// The Init*Condition values only seed CarPartsConditions in Init, and SetCarData
        /// overwrites them when a save is loaded.
        /// </summary>
        public float InitBodyCondition;
        public float InitBeltsCondition;
        public float InitOilCondition;
        public float InitSparkPlugsCondition;
        public float InitWheelFLCondition;
        public float InitWheelFRCondition;
        public float InitWheelRLCondition;
        public float InitWheelRRCondition;

        public GameObject PlayerPlaceInCar;
        public GameObject ExitPoint;

        private Transform _cachedTransform;
        private GameManager _gameManager;
        private PlayerViewController _player;
        /// <summary>
        /// Starting local angles of the steering wheel, captured in Init; Update rewrites only z,
        /// so x and y keep their original values.
        /// </summary>
        private Vector3 _sterWheelRot;
        /// <summary>
        /// Accumulated throttle and steering inputs, each kept within -1..1 while the car is
        /// driven.
        /// </summary>
        private float _currentAccel;
        private float _currentSteer;
        /// <summary>
        /// Seconds in a row that the unoccupied car has been tilted more than 60 degrees about z;
        /// it resets when the car is upright and in Respawn.
        /// </summary>
        private float _tornUpTime;
        private bool _initialized;
        private MainHudMode _prevHudMode;

        #region Init

        public bool OneTimeUse { get; set; }
        /// <summary>
        /// Added to the current input every frame while this car is driven; a value of zero snaps
        /// that input back to 0 instead of easing it down.
        /// </summary>
        public float AccelModifier { get; set; }
        public float SteeringModifier { get; set; }

        public VehicleController VehicleContr { get; set; }
        public VehicleAudio VehicleAudio { get; set; }

        public GameObject MainGameObject { get; set; }
        public int GlobalId { get; set; }
        public string PrefabName { get; set; }

        /// <summary>
        /// Absolute fuel amount, from 0 to MaxGasLevel; the Gasoline entry in CarPartsConditions is
        /// a percentage recomputed from it.
        /// </summary>
        public float GasLevel { get; set; }
        public float MaxGasLevel { get; set; }
        /// <summary>
        /// The item that services each part; Body has no entry, which is why RepairCarPart gives
        /// Body its own metal-fragment branch.
        /// </summary>
        public Dictionary<CarPartType, ItemBase> CarPartsTypes { get; set; }
        public Dictionary<CarPartType, float> CarPartsConditions { get; set; }
        public Dictionary<CarPartType, string> CarPartsNames { get; set; }

        public InventoryBox TrunkInventory { get; set; }

        /// <summary>
        /// The order matters here: MaxGasLevel is set before the fuel percentage is computed, the
        /// trunk is configured before its Init, and _initialized is set last so Update never sees a
        /// half-built car.
        /// </summary>
        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            _player = _gameManager.LevelManager.Player;
            _cachedTransform = transform;
            MainGameObject = gameObject;
            VehicleContr = gameObject.GetComponent<VehicleController>();
            VehicleAudio = gameObject.GetComponent<VehicleAudio>();
            // This must precede the Gasoline percentage below; with MaxGasLevel still 0 the float
            // division would give Infinity or NaN.
            MaxGasLevel = 60.0f;
            _sterWheelRot = SteeringWheelObject.transform.localEulerAngles;
            PrefabName = "Pickup";
            // The trunk is attached at runtime with an empty InitialItems table, so its contents
            // come only from SetCarData or from play.
            TrunkInventory = TrunkObject.AddComponent<InventoryBox>();
            TrunkInventory.MaxSlots = 8;
            TrunkInventory.InitialItems = new Dictionary<string, int>();
            TrunkInventory.Name = "Trunk";
            TrunkInventory.Init(_gameManager);
            TrunkInventory.Undestroyable = true;

            CarPartsNames = new Dictionary<CarPartType, string>();
            CarPartsNames[CarPartType.Body] = "ui-car_part-body";
            CarPartsNames[CarPartType.Oil] = "ui-car_part-oil";
            CarPartsNames[CarPartType.Belts] = "ui-car_part-belts";
            CarPartsNames[CarPartType.SparkPlugs] = "ui-car_part-spark_plugs";
            CarPartsNames[CarPartType.Gasoline] = "ui-car_part-gasoline";
            CarPartsNames[CarPartType.FrontLeftWheel] = "ui-car_part-fl_wheel";
            CarPartsNames[CarPartType.FrontRightWheel] = "ui-car_part-fr_wheel";
            CarPartsNames[CarPartType.RearLeftWheel] = "ui-car_part-rl_wheel";
            CarPartsNames[CarPartType.RearRightWheel] = "ui-car_part-rr_wheel";

            CarPartsConditions = new Dictionary<CarPartType, float>();
            CarPartsConditions[CarPartType.Body] = InitBodyCondition;
            CarPartsConditions[CarPartType.Oil] = InitOilCondition;
            CarPartsConditions[CarPartType.Belts] = InitBeltsCondition;
            CarPartsConditions[CarPartType.SparkPlugs] = InitSparkPlugsCondition;
            GasLevel = InitGasLevel;
            // Example: InitGasLevel 30 gives 100 * 30 / 60 = 50 percent.
            CarPartsConditions[CarPartType.Gasoline] = 100.0f * GasLevel / MaxGasLevel;
            CarPartsConditions[CarPartType.FrontLeftWheel] = InitWheelFLCondition;
            CarPartsConditions[CarPartType.FrontRightWheel] = InitWheelFRCondition;
            CarPartsConditions[CarPartType.RearLeftWheel] = InitWheelRLCondition;
            CarPartsConditions[CarPartType.RearRightWheel] = InitWheelRRCondition;

            // This is the virtual hook that fills CarPartsTypes, and it runs before the hood
            // controller receives this car.
            OnInitialize();

            var hoodController = HoodObject.AddComponent<CarHoodController>();
            hoodController.Init(_gameManager);
            hoodController.SetCar(this);

            _initialized = true;
        }

        /// <summary>
        /// The four wheel positions share the same "car_wheel" item, so any wheel item in the
        /// inventory fits any wheel.
        /// </summary>
        protected virtual void OnInitialize()
        {
            CarPartsTypes = new Dictionary<CarPartType, ItemBase>();
            CarPartsTypes[CarPartType.Oil] = FactoryManager.ItemBasePool.GetItem("car_oil");
            CarPartsTypes[CarPartType.Belts] = FactoryManager.ItemBasePool.GetItem("car_belts");
            CarPartsTypes[CarPartType.SparkPlugs] = FactoryManager.ItemBasePool.GetItem("car_spark_plugs");
            CarPartsTypes[CarPartType.Gasoline] = FactoryManager.ItemBasePool.GetItem("Gasoline");
            CarPartsTypes[CarPartType.FrontLeftWheel] = FactoryManager.ItemBasePool.GetItem("car_wheel");
            CarPartsTypes[CarPartType.FrontRightWheel] = FactoryManager.ItemBasePool.GetItem("car_wheel");
            CarPartsTypes[CarPartType.RearLeftWheel] = FactoryManager.ItemBasePool.GetItem("car_wheel");
            CarPartsTypes[CarPartType.RearRightWheel] = FactoryManager.ItemBasePool.GetItem("car_wheel");
        }

        /// <summary>
        /// Must be called after Init, since it uses MaxGasLevel and writes into CarPartsConditions.
        /// carModel.InventoryList is dereferenced, so it must be non-null, but a null inner list
        /// leaves the trunk contents as they were.
        /// </summary>
        public void SetCarData(CarSaveModel carModel)
        {
            if (carModel.InventoryList.InventoryList != null && TrunkInventory != null)
            {
                var inventoryList = new List<InventoryBase>();
                foreach (var item in carModel.InventoryList.InventoryList)
                {
                    inventoryList.Add(item.BuildInventoryBase());
                }

                TrunkInventory.SetInventoryList(inventoryList);
            }

            CarPartsConditions[CarPartType.Body] = carModel.BodyCondition;
            CarPartsConditions[CarPartType.Oil] = carModel.OilCondition;
            CarPartsConditions[CarPartType.Belts] = carModel.BeltCondition;
            CarPartsConditions[CarPartType.SparkPlugs] = carModel.SparkPlugsCondition;
            GasLevel = carModel.GasLevel;
            // The Gasoline percentage is not read from the save; it is recomputed from the stored
            // GasLevel.
            CarPartsConditions[CarPartType.Gasoline] = 100.0f * GasLevel / MaxGasLevel;
            CarPartsConditions[CarPartType.FrontLeftWheel] = carModel.WheelFLCondition;
            CarPartsConditions[CarPartType.FrontRightWheel] = carModel.WheelFRCondition;
            CarPartsConditions[CarPartType.RearLeftWheel] = carModel.WheelRLCondition;
            CarPartsConditions[CarPartType.RearRightWheel] = carModel.WheelRRCondition;

            transform.position = carModel.Position;
            transform.localEulerAngles = carModel.Rotation;
        }

        #endregion

        #region Interactive

        /// <summary>
        /// Returns true on every path. A flipped car is set upright instead of being entered, and a
        /// player under water is left as is. The pvc argument is ignored in favour of the cached
        /// player.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            if (NeedRespawn)
            {
                Respawn();
                return true;
            }

            if (_player.IsUnderWater)
            {
                return true;
            }

            // CarController is assigned before EnterCar runs, so during that call it already
            // refers to this car, and from the next frame Update treats the car as driven.
            _player.CarController = this;
            _player.EnterCar();

            return true;
        }

        /// <summary>
        /// Reads the player from LevelManager at call time rather than using the _player cached in
        /// Init.
        /// </summary>
        public bool IsUsing()
        {
            var pvc = _gameManager.LevelManager.Player;
            return pvc.CarController == this;
        }

        #endregion

        #region Components

        /// <summary>
        /// Each object is toggled on its own, so if the light and the headlight object start in
        /// different states they stay opposite.
        /// </summary>
        public void SwitchHeadlight()
        {
            CarHeadlight.gameObject.SetActive(!CarHeadlight.gameObject.activeSelf);
            CarHeadlightGo.gameObject.SetActive(!CarHeadlightGo.gameObject.activeSelf);
        }

        /// <summary>
        /// There are three strategies: Gasoline pours fluid from a medium gas can, Body consumes
        /// metal fragments, and every other part swaps conditions with a better inventory item.
        /// </summary>
        public void RepairCarPart(CarPartType partType)
        {
            if (partType == CarPartType.Gasoline)
            {
                int gasolineItems =
                    _player.Inventory.GetAmountResource(FactoryManager.ItemBasePool.GetItem("gas_can_medium"));
                if (gasolineItems > 0)
                {
                    ItemHolder itemHolder =
                        _player.Inventory.GetItemHolderByItemName("gas_can_medium", 1);

                    // Only the missing fuel is transferred. Example: with max 60 and level 45 the
                    // gap is 15; a can holding 10 gives 55 and empties the can, while a can
                    // holding 20 fills the tank to 60 and leaves 5 in the can.
                    float dif = MaxGasLevel - GasLevel;
                    if (dif > itemHolder.FluidAmount)
                    {
                        GasLevel += itemHolder.FluidAmount;
                        itemHolder.FluidAmount = 0;
                    }
                    else
                    {
                        GasLevel += dif;
                        itemHolder.FluidAmount -= dif;
                    }

                    CarPartsConditions[CarPartType.Gasoline] = 100.0f * GasLevel / MaxGasLevel;
                }
            }
            else if (partType == CarPartType.Body)
            {
                ItemBase itemBase = FactoryManager.ItemBasePool.GetItem("metal_fragment");
                int metalItems = _player.Inventory.GetAmountResource(itemBase);

                // Each fragment restores one point, and the floor keeps the count whole. Example:
                // 72.4 leaves room for 28; with 40 fragments 28 are taken and Body becomes 100,
                // while with 10 fragments all 10 are taken and Body becomes 82.4. With no
                // fragments nothing changes.
                int maxRecoverValue = 100 - Mathf.FloorToInt(CarPartsConditions[CarPartType.Body]);
                if (maxRecoverValue < metalItems)
                {
                    _player.Inventory.RemoveAmountResource(itemBase, maxRecoverValue);
                    CarPartsConditions[CarPartType.Body] = 100.0f;
                }
                else
                {
                    _player.Inventory.RemoveAmountResource(itemBase, metalItems);
                    CarPartsConditions[CarPartType.Body] += metalItems;
                }
            }
            else
            {
                // CarPartsTypes has no Body entry, but Body and Gasoline never reach this branch,
                // so no missing key is looked up here.
                int items = _player.Inventory.GetAmountResource(CarPartsTypes[partType]);
                if (items > 0)
                {
                    ItemHolder itemHolder = _player.Inventory.GetItemHolderByItemName(CarPartsTypes[partType].Names[0],
                        1);
                    // This is a swap, not a consumption: the worn part goes back into the
                    // inventory item. Example: a car at 20 and an item at 85 end with the car at
                    // 85 and the item at 20. The inventory and quickslots are refreshed so the
                    // item shows its new condition.
                    if (itemHolder.Condition > CarPartsConditions[partType])
                    {
                        float oldCondition = itemHolder.Condition;
                        itemHolder.Condition = CarPartsConditions[partType];
                        CarPartsConditions[partType] = oldCondition;
                        _player.Inventory.NeedsRefresh = true;
                        _player.Interface.QuickslotsPanel.Refresh();
                    }
                }
            }
        }

        #endregion

        #region Working

        private void Update()
        {
            if (!_initialized)
            {
                return;
            }
            // While unoccupied, the car gets zero steering and throttle and a 0.3 brake so it
            // settles; the flip check runs only until a respawn is flagged.
            if (_player.CarController != this)
            {
                VehicleContr.steerInput = 0;
                VehicleContr.throttleInput = 0;
                VehicleContr.brakeInput = 0.3f;
                if (!NeedRespawn)
                {
                    // DeltaAngle maps 0..360 to -180..180, so 300 becomes -60. Any tilt beyond 60
                    // degrees either way counts, and the 181 bounds just include a full
                    // upside-down 180.
                    float zEuler = Mathf.DeltaAngle(0.0f, _cachedTransform.localEulerAngles.z);
                    if ((zEuler < 181.0f && zEuler > 60.0f) || (zEuler < -60.0f && zEuler > -181.0f))
                    {
                        _tornUpTime += Time.deltaTime;
                    }
                    else
                    {
                        _tornUpTime = 0.0f;
                    }

                    // Once this passes 3 continuous seconds, the flag stays set and counting stops
                    // until Respawn clears it.
                    if (_tornUpTime > 3.0f)
                    {
                        NeedRespawn = true;
                    }
                }
            }
            else
            {
                VehicleContr.brakeInput = 0;
                // An empty tank, or Body, Oil, Belts or Spark Plugs at zero, cuts the throttle.
                // Wheel wear does not stop the car. In that branch the steering input keeps its
                // last value and the needles stop updating.
                if (GasLevel > 0.0f && CanDrive())
                {
                    // The ramp is counted in frames, not seconds. Example: a modifier of 0.1
                    // reaches full throttle after 10 frames, and a negative modifier ramps toward
                    // reverse down to -1.
                    if (AccelModifier != 0)
                    {
                        _currentAccel += AccelModifier;
                        if (_currentAccel > 1.0f)
                        {
                            _currentAccel = 1.0f;
                        }

                        if (_currentAccel < -1.0f)
                        {
                            _currentAccel = -1.0f;
                        }
                    }
                    else
                    {
                        _currentAccel = 0.0f;
                    }

                    if (SteeringModifier != 0)
                    {
                        _currentSteer += SteeringModifier;
                        if (_currentSteer > 1.0f)
                        {
                            _currentSteer = 1.0f;
                        }

                        if (_currentSteer < -1.0f)
                        {
                            _currentSteer = -1.0f;
                        }
                    }
                    else
                    {
                        _currentSteer = 0.0f;
                    }

                    VehicleContr.steerInput = _currentSteer;
                    VehicleContr.throttleInput = _currentAccel;

                    // Fuel use grows with absolute speed, so reversing burns fuel too. Example:
                    // speed 20 and deltaTime 0.02 give 1.5 * 0.02 * 20 / 60 = 0.01 for the
                    // modifier and 0.002 burned. GasLevel may dip just below zero on the last
                    // frame, after which the > 0 check stops driving.
                    var gasolineModifer = 1.5f * Time.deltaTime * Mathf.Abs(VehicleContr.speed) / 60.0f;
                    float gasolineDelta = gasolineModifer / 5.0f;
                    GasLevel -= gasolineDelta;
                    
                    // Adds 100 times the fuel burned this frame to the player's PlayerDrived
                    // total.
                    _gameManager.LevelManager.Player.PlayerDrived += gasolineDelta * 100.0f;
                    
                    // Wear gets the modifier before the division by 5, so parts wear in proportion
                    // to the same speed and time as fuel use.
                    RecalculateConditions(gasolineModifer);

                    ProcessArrows();
                }
                else
                {
                    VehicleContr.throttleInput = 0;
                }

                // Full steering of ±1 turns the wheel model by ∓100 degrees about z.
                _sterWheelRot.z = -VehicleContr.steerInput * 100.0f;
                SteeringWheelObject.localEulerAngles = _sterWheelRot;
            }
        }

        /// <summary>
        /// Each needle maps its value linearly onto a z angle. Speed 0 gives 145 and speed 200/3
        /// (about 66.7) gives -145; an empty tank gives 60 and a full one -60; 0 RPM gives 133 and
        /// 6000 RPM gives -107.
        /// </summary>
        private void ProcessArrows()
        {
            Vector3 speedArrowRot = SpeedArrow.localEulerAngles;
            speedArrowRot.z = 145.0f - 290.0f * (3.0f * VehicleContr.speed / 200.0f);
            SpeedArrow.localEulerAngles = speedArrowRot;


            Vector3 gasArrowRot = GasLevelArrow.localEulerAngles;
            gasArrowRot.z = 60.0f - 120.0f * (GasLevel / MaxGasLevel);
            GasLevelArrow.localEulerAngles = gasArrowRot;


            Vector3 RpmArrowRot = RpmArrow.localEulerAngles;
            RpmArrowRot.z = 133.0f - 240.0f * (VehicleAudio.simulatedEngineRpm / 6000.0f);
            RpmArrow.localEulerAngles = RpmArrowRot;
        }

        /// <summary>
        /// Only these four parts gate driving; fuel is checked separately in Update, and wheels are
        /// not checked at all.
        /// </summary>
        public bool CanDrive()
        {
            return (CarPartsConditions[CarPartType.Body] > 0.0f
                    && CarPartsConditions[CarPartType.Oil] > 0.0f
                    && CarPartsConditions[CarPartType.Belts] > 0.0f
                    && CarPartsConditions[CarPartType.SparkPlugs] > 0.0f);
        }

        /// <summary>
        /// Each part loses its own rate times the modifier, with Oil wearing fastest. Example: a
        /// modifier of 0.01 removes 0.0022 from Oil and 0.00021 from Body. Worn parts are floored
        /// at zero, while Gasoline is only recomputed from GasLevel.
        /// </summary>
        private void RecalculateConditions(float speedValue)
        {
            CarPartsConditions[CarPartType.Body] -= 0.021f * speedValue;
            CarPartsConditions[CarPartType.Oil] -= 0.22f * speedValue;
            CarPartsConditions[CarPartType.Belts] -= 0.05f * speedValue;
            CarPartsConditions[CarPartType.SparkPlugs] -= 0.075f * speedValue;
            CarPartsConditions[CarPartType.Gasoline] = 100.0f * GasLevel / MaxGasLevel;

            CarPartsConditions[CarPartType.FrontLeftWheel] -= 0.034f * speedValue;
            CarPartsConditions[CarPartType.FrontRightWheel] -= 0.035f * speedValue;
            CarPartsConditions[CarPartType.RearLeftWheel] -= 0.034f * speedValue;
            CarPartsConditions[CarPartType.RearRightWheel] -= 0.033f * speedValue;

            if (CarPartsConditions[CarPartType.Body] < 0.0f)
            {
                CarPartsConditions[CarPartType.Body] = 0.0f;
            }

            if (CarPartsConditions[CarPartType.Oil] < 0.0f)
            {
                CarPartsConditions[CarPartType.Oil] = 0.0f;
            }

            if (CarPartsConditions[CarPartType.Belts] < 0.0f)
            {
                CarPartsConditions[CarPartType.Belts] = 0.0f;
            }

            if (CarPartsConditions[CarPartType.SparkPlugs] < 0.0f)
            {
                CarPartsConditions[CarPartType.SparkPlugs] = 0.0f;
            }

            if (CarPartsConditions[CarPartType.FrontLeftWheel] < 0.0f)
            {
                CarPartsConditions[CarPartType.FrontLeftWheel] = 0.0f;
            }

            if (CarPartsConditions[CarPartType.FrontRightWheel] < 0.0f)
            {
                CarPartsConditions[CarPartType.FrontRightWheel] = 0.0f;
            }

            if (CarPartsConditions[CarPartType.RearLeftWheel] < 0.0f)
            {
                CarPartsConditions[CarPartType.RearLeftWheel] = 0.0f;
            }

            if (CarPartsConditions[CarPartType.RearRightWheel] < 0.0f)
            {
                CarPartsConditions[CarPartType.RearRightWheel] = 0.0f;
            }
        }

        /// <summary>
        /// Set by Update after the unoccupied car has stayed tipped over for more than three
        /// seconds, and cleared only by Respawn.
        /// </summary>
        public bool NeedRespawn { get; set; }

        /// <summary>
        /// Does nothing unless the flag is set. It rights the car in place by zeroing the z tilt,
        /// without moving its position.
        /// </summary>
        public void Respawn()
        {
            if (NeedRespawn)
            {
                var locEuler = _cachedTransform.localEulerAngles;
                locEuler.z = 0;
                _cachedTransform.localEulerAngles = locEuler;
                _tornUpTime = 0.0f;
                NeedRespawn = false;
            }
        }

        #endregion

        /// <summary>
        /// Mirrors SetCarData. The Gasoline percentage is not written because it can be rebuilt
        /// from GasLevel. The trunk must exist, so this depends on Init having run.
        /// </summary>
        public CarSaveModel GetModel()
        {
            var item = new CarSaveModel();
            item.PrefabName = PrefabName;

            item.BeltCondition = CarPartsConditions[CarPartType.Belts];
            item.BodyCondition = CarPartsConditions[CarPartType.Body];
            item.GasLevel = GasLevel;
            item.OilCondition = CarPartsConditions[CarPartType.Oil];
            item.SparkPlugsCondition = CarPartsConditions[CarPartType.SparkPlugs];
            item.WheelFLCondition = CarPartsConditions[CarPartType.FrontLeftWheel];
            item.WheelFRCondition = CarPartsConditions[CarPartType.FrontRightWheel];
            item.WheelRLCondition = CarPartsConditions[CarPartType.RearLeftWheel];
            item.WheelRRCondition = CarPartsConditions[CarPartType.RearRightWheel];

            var transform1 = transform;
            item.Position = transform1.position;
            item.Rotation = transform1.localEulerAngles;

            item.InventoryList = new InventoryBaseListSaveModel(TrunkInventory.GetInventoryList());
            return item;
        }
    }
}
