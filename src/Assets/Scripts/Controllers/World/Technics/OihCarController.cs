/*
 * Drives a vehicle physics component from player input while the player is seated, burns fuel and
 * wears car parts in proportion to speed, and keeps that state in per-part condition dictionaries
 * keyed by CarPartType. Init must run first: it caches the player and vehicle components, builds
 * the trunk inventory, fills the name and condition tables from the inspector starting values and
 * attaches a hood controller, and Update does nothing until it finishes. Each frame Update either
 * parks the car and watches whether it has tipped over, or, when the player's interaction
 * controller points at this car, turns the modifiers into throttle and steer, burns gas, degrades
 * parts and moves the dashboard needles. RepairCarPart spends items from the player's inventory to
 * restore a part, and GetModel and SetCarData convert the state to and from a CarSaveModel.
 */
using System.Collections.Generic;
using EVP;
using UnityEngine;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.World.Base;
using Models;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels;

namespace Controllers.World.Technics
{
	/// <summary>
	/// Interactive car; the player's WorldInteractionController.CarController pointing at this
	/// instance is what marks it as being driven.
	/// </summary>
	public class OihCarController : MonoBehaviour, IBaseInteractive
	{
		/// <summary>
		/// Headlight pair toggled together by SwitchHeadlight.
		/// </summary>
		public Light CarHeadlight;
		public GameObject CarHeadlightGo;

		public Transform SteeringWheelObject;
		public GameObject TrunkObject;
		public GameObject HoodObject;

		/// <summary>
		/// Dashboard needles; ProcessArrows sets only their local z angle.
		/// </summary>
		public Transform SpeedArrow;
		public Transform GasLevelArrow;
		public Transform RpmArrow;

		/// <summary>
		/// Starting fuel in the same units as MaxGasLevel (60), copied into GasLevel by Init.
		/// </summary>
		public float InitGasLevel;

		/// <summary>
		/// Starting part conditions copied into CarPartsConditions by Init; driving subtracts from
		/// them and clamps each at zero.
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
		/// Steering wheel rotation captured in Init; only z is overwritten each frame, so the
		/// authored x and y are kept.
		/// </summary>
		private Vector3 _sterWheelRot;

		/// <summary>
		/// Accumulated throttle and steer sent to the vehicle, each held within -1 to 1.
		/// </summary>
		private float _currentAccel = 0f;
		private float _currentSteer = 0f;
		/// <summary>
		/// Seconds the car has stayed tilted without a break; more than 3 sets NeedRespawn.
		/// </summary>
		private float _tornUpTime;

		/// <summary>
		/// Set at the end of Init and checked by Update.
		/// </summary>
		private bool _initialized;

		public bool OneTimeUse { get; set; }

		/// <summary>
		/// Per-frame increments added to the accumulated throttle and steer; a zero value drops
		/// that input straight back to zero.
		/// </summary>
		public float AccelModifier { get; set; }
		public float SteeringModifier { get; set; }

		public VehicleController VehicleContr { get; set; }
		public VehicleAudio VehicleAudio { get; set; }
		public GameObject MainGameObject { get; set; }

		public int GlobalId { get; set; }

		public string PrefabName { get; set; }
		
		public float GasLevel { get; set; }

		public float MaxGasLevel { get; set; }
		
		/// <summary>
		/// Spare item used to repair each part; Body has no entry because body repair spends metal
		/// fragments instead.
		/// </summary>
		public Dictionary<CarPartType, ItemBase> CarPartsTypes { get; set; }
		/// <summary>
		/// The Gasoline entry is derived, not worn: it is GasLevel as a percentage of MaxGasLevel
		/// and is recomputed whenever GasLevel changes.
		/// </summary>
		public Dictionary<CarPartType, float> CarPartsConditions { get; set; }
		public Dictionary<CarPartType, string> CarPartsNames { get; set; }

		public InventoryBox TrunkInventory { get; set; }

		/// <summary>
		/// Set by Update after the car stays tipped over; the next Use rights the car instead of
		/// entering it.
		/// </summary>
		public bool NeedRespawn { get; set; }

		public void Init(GameManager gameManager)
		{
			_gameManager = gameManager;
			_player = _gameManager.LevelManager.Player;
			_cachedTransform = transform;
			MainGameObject = gameObject;
			
			VehicleContr = gameObject.GetComponent<VehicleController>();
			VehicleAudio = gameObject.GetComponent<VehicleAudio>();

			// Must be set before the gasoline percentage below is computed; for example
			// InitGasLevel 30 gives 100 * 30 / 60 = 50.
			MaxGasLevel = 60f;

			// Read before Update starts overwriting the wheel's z angle.
			_sterWheelRot = SteeringWheelObject.transform.localEulerAngles;

			PrefabName = "Pickup";
			// The trunk inventory is added at runtime and configured before its Init call; the
			// undestroyable and unmoveable flags are set after it.
			TrunkInventory = TrunkObject.AddComponent<InventoryBox>();
			TrunkInventory.MaxSlots = 8;
			TrunkInventory.InitialItems = new Dictionary<string, int>();
			TrunkInventory.Name = "Trunk";
			TrunkInventory.Init(_gameManager);

			TrunkInventory.Undestroyable = true;
			TrunkInventory.Unmoveable = true;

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
			CarPartsConditions[CarPartType.Gasoline] = 100f * GasLevel / MaxGasLevel;

			CarPartsConditions[CarPartType.FrontLeftWheel] = InitWheelFLCondition;
			CarPartsConditions[CarPartType.FrontRightWheel] = InitWheelFRCondition;
			CarPartsConditions[CarPartType.RearLeftWheel] = InitWheelRLCondition;
			CarPartsConditions[CarPartType.RearRightWheel] = InitWheelRRCondition;

			// Virtual hook that fills CarPartsTypes, so a subclass can map parts to other items.
			OnInitialize();

			// The hood controller gets its own Init and then a reference to this car.
			var hoodController = HoodObject.AddComponent<CarHoodController>();
			hoodController.Init(_gameManager);
			hoodController.SetCar(this);

			// Set last, so Update stays idle until every object above exists.
			_initialized = true;
		}

		/// <summary>
		/// Maps each part except Body to an item from the shared pool; all four wheels use the same
		/// item.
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
		/// Needs Init to have run, since it writes into the condition dictionary and divides by
		/// MaxGasLevel. Trunk contents are rebuilt only when the save has a list and the trunk
		/// exists; otherwise the trunk keeps its current items.
		/// </summary>
		public void SetCarData(CarSaveModel carModel)
		{
			if (carModel.InventoryList.InventoryList != null && TrunkInventory != null)
			{
				var list = new List<Inventory>();
				foreach (var invetoryModel in carModel.InventoryList.InventoryList)
				{
					list.Add(invetoryModel.BuildInventoryBase());
				}
				TrunkInventory.SetInventoryList(list);
			}

			CarPartsConditions[CarPartType.Body] = carModel.BodyCondition;
			CarPartsConditions[CarPartType.Oil] = carModel.OilCondition;
			CarPartsConditions[CarPartType.Belts] = carModel.BeltCondition;
			CarPartsConditions[CarPartType.SparkPlugs] = carModel.SparkPlugsCondition;

			GasLevel = carModel.GasLevel;
			// The save stores only GasLevel, so the percentage entry is rebuilt from it here.
			CarPartsConditions[CarPartType.Gasoline] = 100f * GasLevel / MaxGasLevel;

			CarPartsConditions[CarPartType.FrontLeftWheel] = carModel.WheelFLCondition;
			CarPartsConditions[CarPartType.FrontRightWheel] = carModel.WheelFRCondition;
			CarPartsConditions[CarPartType.RearLeftWheel] = carModel.WheelRLCondition;
			CarPartsConditions[CarPartType.RearRightWheel] = carModel.WheelRRCondition;

			transform.position = carModel.Position;
			transform.localEulerAngles = carModel.Rotation;
		}

		/// <summary>
		/// Returns true on every path. A car flagged for respawn is only righted on this use, and
		/// an underwater player cannot enter.
		/// </summary>
		public bool Use(PlayerViewController pvc = null)
		{
			if (NeedRespawn)
			{
				Respawn();
				return true;
			}

			if (_player.PlayerStatsController.IsUnderWater)
			{
				return true;
			}

			// Assigning CarController is what makes this car's Update switch from parked to
			// driven.
			_player.WorldInteractionController.CarController = this;
			_player.WorldInteractionController.EnterCar();
			return true;
		}

		/// <summary>
		/// Reads the player from LevelManager again rather than using the cached reference.
		/// </summary>
		public bool IsUsing()
		{
			var player = _gameManager.LevelManager.Player;
			return player.WorldInteractionController.CarController == this;
		}

		/// <summary>
		/// Each object is flipped on its own, so if the two start out of step they stay out of
		/// step.
		/// </summary>
		public void SwitchHeadlight()
		{
			CarHeadlight.gameObject.SetActive(!CarHeadlight.gameObject.activeSelf);
			CarHeadlightGo.gameObject.SetActive(!CarHeadlightGo.gameObject.activeSelf);
		}

		public void RepairCarPart(CarPartType partType)
		{
			if (partType == CarPartType.Gasoline)
			{
				// Refuelling needs at least one medium gas can and pours from the holder the
				// inventory returns for that name.
				int gasolineAmount = _player.InventoryController.PlayerInventory.GetAmountResource(FactoryManager.ItemBasePool.GetItem("gas_can_medium"));
				if (gasolineAmount > 0)
				{
					LiquidCanItemHolder liquidCanHolder = _player.InventoryController.PlayerInventory.GetItemHolderByItemName("gas_can_medium", 1) as LiquidCanItemHolder;

					// Pours only what fits. With MaxGasLevel 60 and GasLevel 45 the gap is 15: a
					// can holding 10 empties and GasLevel becomes 55, while a can holding 20 fills
					// the tank to 60 and keeps 5.
					float diff = MaxGasLevel - GasLevel;
					if (diff > liquidCanHolder.FluidAmount)
					{
						GasLevel += liquidCanHolder.FluidAmount;
						liquidCanHolder.FluidAmount = 0;
					}
					else
					{
						GasLevel += diff;
						liquidCanHolder.FluidAmount -= diff;
					}

					CarPartsConditions[CarPartType.Gasoline] = 100f * GasLevel / MaxGasLevel;
				}
			}
			else if (partType == CarPartType.Body)
			{
				var bodyFixItem = FactoryManager.ItemBasePool.GetItem("metal_fragment");
				int fragmentAmount = _player.InventoryController.PlayerInventory.GetAmountResource(bodyFixItem);

				// One metal fragment per condition point, with condition floored first. Body 72.6
				// gives a gap of 28: with 40 fragments 28 are removed and Body becomes 100; with
				// 10 all are removed and Body becomes 82.6.
				int bodyConditionDiff = 100 - Mathf.FloorToInt(CarPartsConditions[CarPartType.Body]);				

				if (bodyConditionDiff < fragmentAmount)
				{
					_player.InventoryController.PlayerInventory.RemoveAmountResource(bodyFixItem, bodyConditionDiff);
					CarPartsConditions[CarPartType.Body] = 100;
				}
				else
				{
					_player.InventoryController.PlayerInventory.RemoveAmountResource(bodyFixItem, fragmentAmount);
					CarPartsConditions[CarPartType.Body] += fragmentAmount;
				}
			}
			else
			{
				// Other parts are swapped with a spare item of that type from the player's
				// inventory.
				int itemAmount = _player.InventoryController.PlayerInventory.GetAmountResource(CarPartsTypes[partType]);
				if (itemAmount > 0)
				{
					ItemHolder itemHolder = _player.InventoryController.PlayerInventory.GetItemHolderByItemName(CarPartsTypes[partType].Names[0], 1);
					// The spare's fractional condition times its MaxConditionPoints gives a value
					// comparable to the part's. Holder 0.9 with 100 max points gives 90; against a
					// part at 30 the holder drops to 0.3 and the part rises to 90. No swap happens
					// unless the spare is better.
					float maxItemHolderCondition = itemHolder.Condition * itemHolder.Item.MaxConditionPoints;
					
					if (maxItemHolderCondition > CarPartsConditions[partType])
					{
						itemHolder.Condition = CarPartsConditions[partType] / itemHolder.Item.MaxConditionPoints;
						CarPartsConditions[partType] = maxItemHolderCondition;
						// The bag is flagged and the quick slots refreshed so the UI shows the
						// spare's new condition.
						_player.InventoryController.PlayerInventory.BagInventory.ChangedAndNeedsRefresh = true;
						_player.PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();
					}
				}
			}
		}

		private void Update()
		{
			if (!_initialized)
			{
				return;
			}

			// Not driven: inputs are zeroed and a light brake of 0.3 holds the car.
			if (_player.WorldInteractionController.CarController != this)
			{
				VehicleContr.steerInput = 0f;
				VehicleContr.throttleInput = 0f;
				VehicleContr.brakeInput = 0.3f;

				if (!NeedRespawn)
				{
					// Tip-over check: the two ranges together cover roll angles above 60 and below
					// 300 degrees. At 90 the timer grows, while at 20 or 340 it resets; once
					// NeedRespawn is set the check stops until Respawn clears it.
					float zAngle = _cachedTransform.localEulerAngles.z % 360;

					if ((zAngle < 181 && zAngle > 60) || (zAngle < 300 && zAngle > 179))
					{
						_tornUpTime += Time.deltaTime;
					}
					else
					{
						_tornUpTime = 0;
					}

					if (_tornUpTime > 3)
					{
						NeedRespawn = true;
					}
				}
				return;
			}

			// Driven: release the parking brake applied above.
			VehicleContr.brakeInput = 0f;

			// A broken essential part or an empty tank forces AccelModifier to zero, which zeroes
			// throttle below; steering still works.
			if (!CanDrive() || GasLevel <= 0)
			{
				AccelModifier = 0;
			}

			// Accumulation is per frame, not per second: a modifier of 0.1 reaches full throttle
			// after 10 frames.
			if (AccelModifier != 0)
			{
				_currentAccel += AccelModifier;

				if (_currentAccel > 1f)
				{
					_currentAccel = 1f;
				}

				if (_currentAccel < -1f)
				{
					_currentAccel = -1f;
				}
			}
			else
			{
				_currentAccel = 0f;
			}

			if (SteeringModifier != 0)
			{
				_currentSteer += SteeringModifier;

				if (_currentSteer > 1f)
				{
					_currentSteer = 1f;
				}

				if (_currentSteer < -1f)
				{
					_currentSteer = -1f;
				}
			}
			else
			{
				_currentSteer = 0f;
			}

			VehicleContr.steerInput = _currentSteer;
			VehicleContr.throttleInput = _currentAccel;

			// Wear and fuel use scale with absolute speed and frame time. At speed 20 and
			// deltaTime 0.02 the wear value is 1.5 * 0.02 * 20 / 60 = 0.01 and fuel use is 0.002;
			// the player's driving rating grows by fuel used times 100.
			var changeValue = 1.5f * Time.deltaTime * Mathf.Abs(VehicleContr.speed) / 60f;
			var gasUsage = changeValue / 5f;

			GasLevel -= gasUsage;
			_gameManager.LevelManager.Player.PlayerStatsController.Ratings.PlayerDrived += gasUsage * 100;

			// Runs after GasLevel is reduced, so the gasoline percentage reflects this frame.
			RecalculateConditions(changeValue);

			ProcessArrows();

			// Steer input from -1 to 1 turns the wheel model up to 100 degrees either way, with
			// the sign inverted.
			_sterWheelRot.z = -VehicleContr.steerInput * 100;
			SteeringWheelObject.localEulerAngles = _sterWheelRot;
		}

		/// <summary>
		/// Maps readings to needle angles: speed 0 gives 145 and speed 200 / 3 gives -145; a full
		/// tank gives -60 and an empty one 60; 0 rpm gives 133 and 6000 rpm gives -107.
		/// </summary>
		private void ProcessArrows()
		{
			Vector3 temp = SpeedArrow.localEulerAngles;
			temp.z = 145f - 145f * 2 * (3 * VehicleContr.speed / 200);
			SpeedArrow.localEulerAngles = temp;

			temp = GasLevelArrow.localEulerAngles;
			temp.z = 60f - 60f * 2f * (GasLevel / MaxGasLevel);
			GasLevelArrow.localEulerAngles = temp;

			temp = RpmArrow.localEulerAngles;
			temp.z = 133f - 240f * (VehicleAudio.simulatedEngineRpm / 6000f);
			RpmArrow.localEulerAngles = temp;
		}

		/// <summary>
		/// Only body, oil, belts and spark plugs are checked; wheel condition does not stop the
		/// car, and fuel is checked separately in Update.
		/// </summary>
		public bool CanDrive()
		{
			return CarPartsConditions[CarPartType.Body] > 0 &&
					CarPartsConditions[CarPartType.Oil] > 0 &&
					CarPartsConditions[CarPartType.Belts] > 0 &&
					CarPartsConditions[CarPartType.SparkPlugs] > 0;
		}

		/// <summary>
		/// Per-part wear rates: oil wears fastest at 0.22 per unit and body slowest at 0.021. Each
		/// worn value is clamped at zero, and gasoline is reassigned from GasLevel rather than
		/// worn.
		/// </summary>
		private void RecalculateConditions(float speedValue)
		{
			CarPartsConditions[CarPartType.Body] -= 0.021f * speedValue;
			CarPartsConditions[CarPartType.Oil] -= 0.22f * speedValue;
			CarPartsConditions[CarPartType.Belts] -= 0.05f * speedValue;
			CarPartsConditions[CarPartType.SparkPlugs] -= 0.075f * speedValue;

			CarPartsConditions[CarPartType.Gasoline] = 100f * GasLevel / MaxGasLevel;

			CarPartsConditions[CarPartType.FrontLeftWheel] -= 0.034f * speedValue;
			CarPartsConditions[CarPartType.FrontRightWheel] -= 0.035f * speedValue;
			CarPartsConditions[CarPartType.RearLeftWheel] -= 0.034f * speedValue;
			CarPartsConditions[CarPartType.RearRightWheel] -= 0.033f * speedValue;

			if (CarPartsConditions[CarPartType.Body] < 0)
			{
				CarPartsConditions[CarPartType.Body] = 0;
			}

			if (CarPartsConditions[CarPartType.Oil] < 0)
			{
				CarPartsConditions[CarPartType.Oil] = 0;
			}

			if (CarPartsConditions[CarPartType.Belts] < 0)
			{
				CarPartsConditions[CarPartType.Belts] = 0;
			}

			if (CarPartsConditions[CarPartType.SparkPlugs] < 0)
			{
				CarPartsConditions[CarPartType.SparkPlugs] = 0;
			}

			if (CarPartsConditions[CarPartType.Gasoline] < 0)
			{
				CarPartsConditions[CarPartType.Gasoline] = 0;
			}

			if (CarPartsConditions[CarPartType.FrontLeftWheel] < 0)
			{
				CarPartsConditions[CarPartType.FrontLeftWheel] = 0;
			}

			if (CarPartsConditions[CarPartType.FrontRightWheel] < 0)
			{
				CarPartsConditions[CarPartType.FrontRightWheel] = 0;
			}

			if (CarPartsConditions[CarPartType.RearLeftWheel] < 0)
			{
				CarPartsConditions[CarPartType.RearLeftWheel] = 0;
			}

			if (CarPartsConditions[CarPartType.RearRightWheel] < 0)
			{
				CarPartsConditions[CarPartType.RearRightWheel] = 0;
			}
		}

		/// <summary>
		/// Does nothing unless the flag is set; it zeroes only the roll angle, keeping position and
		/// the other angles, and restarts the tip-over timer.
		/// </summary>
		public void Respawn()
		{
			if (NeedRespawn)
			{
				Vector3 eulers = _cachedTransform.localEulerAngles;
				eulers.z = 0;
				_cachedTransform.localEulerAngles = eulers;

				_tornUpTime = 0;

				NeedRespawn = false;
			}
		}

		/// <summary>
		/// Mirror of SetCarData; the gasoline percentage is not stored, and the trunk created in
		/// Init must exist.
		/// </summary>
		public CarSaveModel GetModel()
		{
			var carModel = new CarSaveModel();
			carModel.PrefabName = PrefabName;

			carModel.BeltCondition = CarPartsConditions[CarPartType.Belts];
			carModel.BodyCondition = CarPartsConditions[CarPartType.Body];
			carModel.GasLevel = GasLevel;
			carModel.OilCondition = CarPartsConditions[CarPartType.Oil];
			carModel.SparkPlugsCondition = CarPartsConditions[CarPartType.SparkPlugs];

			carModel.WheelFLCondition = CarPartsConditions[CarPartType.FrontLeftWheel];
			carModel.WheelFRCondition = CarPartsConditions[CarPartType.FrontRightWheel];
			carModel.WheelRLCondition = CarPartsConditions[CarPartType.RearLeftWheel];
			carModel.WheelRRCondition = CarPartsConditions[CarPartType.RearRightWheel];

			var tr = transform;
			carModel.Position = tr.position;
			carModel.Rotation = tr.localEulerAngles;

			carModel.InventoryList = new InventoryBaseListSaveModel(TrunkInventory.GetInventoryList());

			return carModel;
		}
	}
}
