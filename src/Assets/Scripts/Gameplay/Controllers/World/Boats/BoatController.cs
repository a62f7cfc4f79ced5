/*
 * Drives a boat object in the scene: the player uses it to push it into the water or to climb in,
 * and while the player is aboard, steering, roll stabilization and thrust are worked out in Update
 * and stored in fields. FixedUpdate reads the water sensor and, only while the boat is in water,
 * applies the stored torque and force to the rigidbody and steps the buoyancy component.
 * Initialize must run first, either directly or through SetDataModel, which also binds the engine
 * of the boat's global map model. SetModel and GetModel move gas tank, engine and slot state to
 * and from a save model.
 */
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.Map;
using Models.Interactive.Interfaces;
using Models.SaveModels.BoatsSaveModels;
using Models.SaveModels.NewSaveSystem;
using UI.UiHelpScripts;
using UnityEngine;


namespace Controllers.World.Boats
{
    public class SceneBoatViewController : 
        MonoBehaviour,
        IBaseInteractive
    {
        public BoatWaterSensorController WaterSensor;
        public BoatEngine BoatEngine;
        public GameObject PlayerPlaceInBoat;
        public GameObject ExitPoint;

        public float ForwSpeed = 900;
        public float BackwSpeed = 100;
        public float RotationSpeed = 200;
        /// <summary>
        /// Scales the stabilization torque; with its negative default the torque's sign is opposite
        /// to the stabilization power.
        /// </summary>
        public float RotationStabilizingCoeff = -0.2f;
        
        /// <summary>
        /// Throttle read every frame by ProcessAcceleration: positive uses ForwSpeed, negative uses
        /// BackwSpeed, zero gives no force. Nothing here resets it, so it keeps its last value.
        /// </summary>
        public float AccelModifier;
        /// <summary>
        /// Steering input that ProcessTurns clears right after reading, so it must be set again
        /// each frame to keep turning.
        /// </summary>
        public float SteeringModifier;
        public float PushToWaterImpulsePower = 3f;

        public string TransportId { get; private set; }
        
        public ItemHolderSlot FuelSlot;
        public ItemHolderSlot RepairSlot;

        // Слот с данными по бензобаку
        public BoatGasTank GasTank { get; private set; }
      
        private PlayerViewController _player;
        
        private Transform _cachedTransform;
        private Rigidbody _boatRigidBody;
        private Buoyancy _buoyancy;
        private float _boatMass;
        private bool _inWater;
        
        public float _steeringValue { get; set; }
        public float _stabilizationPower { get; set; }

        /// <summary>
        /// Computed in Update and applied in FixedUpdate, so they hold their last values between
        /// the two loops; all three are zeroed while the player is not in this boat.
        /// </summary>
        private Vector3 _rotationTorque;
        private Vector3 _stabilizationTorque;
        private Vector3 _accelerationForce;
        public bool Initialized { get; private set; }

        /// <summary>
        /// Reads the sensor once so _inWater is right before the first frame. Because the slots are
        /// replaced with empty ones here, SetModel must be called after this or its loaded slots
        /// are lost.
        /// </summary>
        public void Initialize(string transportId)
        {
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            _cachedTransform = transform;
            _boatRigidBody = GetComponent<Rigidbody>();
            
            _buoyancy = GetComponent<Buoyancy>();
            
            _boatMass = _boatRigidBody.mass;
            
            CheckWaterSensorState();
            WaterSensor.Initialize();

            GasTank = new BoatGasTank();

            FuelSlot = new ItemHolderSlot();
            RepairSlot = new ItemHolderSlot();
            
            TransportId = transportId;

            Initialized = true;
        }

        public bool Use(PlayerViewController pvc = null)
        {
            if (!_inWater)
            {
                // Flattened but not normalized, so a player standing 2 units away pushes twice as
                // hard as one standing 1 unit away.
                Vector3 playerBoatDir = _cachedTransform.position - _player.CachedTransform.position;
                playerBoatDir.y = 0f;
            
                Vector3 pushForce = playerBoatDir * _boatMass * PushToWaterImpulsePower;
            
                // The impulse acts at the player's use point, so an off-center push also turns the
                // boat.
                _boatRigidBody.AddForceAtPosition(pushForce, _player.WorldInteractionController.UsePoint, ForceMode.Impulse);
            }
            else
            {
                PlayerEnter();
            }
            
            return true;
        }

        public void PlayerEnter()
        {
            // The player is placed in the boat before the engine starts.
            _player.WorldInteractionController.EnterBoat(this);
            
            BoatEngine.TurnOn();
        }

        public bool IsUsing()
        {
            return _player.WorldInteractionController.SceneBoatViewController == this;
        }

        /// <summary>
        /// Keeps the heading and clears pitch and roll.
        /// </summary>
        public void RotateToNormalPosition()
        {
            Vector3 euler = _cachedTransform.localEulerAngles;
            euler.z = 0;
            euler.x = 0;
            _cachedTransform.localEulerAngles = euler;
        }

        private void Update()
        {
            if (!Initialized)
            {
                return;
            }
            
            ProcessInWaterMotion();
        }

        private void ProcessInWaterMotion()
        {
            // Only the boat the player's interaction controller points to gets control forces.
            if (_player.WorldInteractionController.SceneBoatViewController == this)
            {
                float deltaTime = Time.deltaTime;
                if (_inWater)
                {
                    ProcessTurns(deltaTime);
                    ApplyStabilizationPower(deltaTime);
                    ProcessAcceleration(deltaTime);
                }
                else
                {
                    // Out of water, steering is dropped and the stabilization power is still
                    // updated so it settles, but FixedUpdate applies no torque until the boat is
                    // back in water.
                    _steeringValue = 0f;
                    
                    ApplyStabilizationPower(deltaTime);
                }
            }
            else
            {
                _rotationTorque = Vector3.zero;
                _stabilizationTorque = Vector3.zero;
                _accelerationForce = Vector3.zero;
            }
        }

        private void ProcessTurns(float timeDelta)
        {
            _steeringValue = GameHelper.LeadFloatToFloat(_steeringValue, SteeringModifier, timeDelta, 0.3f);

            SteeringModifier = 0f;
            
            if (Mathf.Approximately(_steeringValue, 0f))
            {
                _rotationTorque = Vector3.zero;
                return;
            }
            
            // Turning torque about the boat's up axis, scaled by the engine's WorkPower, so with a
            // WorkPower of 0 the boat cannot turn.
            _rotationTorque = _cachedTransform.up * RotationSpeed * _steeringValue * BoatEngine.WorkPower * _boatMass * timeDelta;
        }

        private void ApplyStabilizationPower(float timeDelta)
        {
            _stabilizationPower = GameHelper.LeadFloatToFloat(_stabilizationPower, _steeringValue, timeDelta, 0.3f);

            float angleZ = GameHelper.ClampToPlusMinus180Degrees(_cachedTransform.localEulerAngles.z);
            
            // Torque about the forward axis scales with the distance from a 30 degree roll: power
            // below -0.2 with roll 10 gives coeff (30 - 10) * 0.1 = 2, power above 0.2 with roll
            // 10 gives -(-30 - 10) * 0.1 = 4, and the torque vanishes at roll 30 or -30
            // respectively.
            if (_stabilizationPower < -0.2)
            {
                float coeff = (30 - angleZ) * 0.1f;
                _stabilizationTorque = _cachedTransform.forward * RotationSpeed * _stabilizationPower * _boatMass * timeDelta * RotationStabilizingCoeff * coeff;
            }
            else if(_stabilizationPower > 0.2)
            {
                float coeff = -(-30 - angleZ) * 0.1f;
                _stabilizationTorque = _cachedTransform.forward * RotationSpeed * _stabilizationPower * _boatMass * timeDelta * RotationStabilizingCoeff * coeff;
            }
            else
            {
                _stabilizationTorque = Vector3.zero;
            }
        }

        private void ProcessAcceleration(float timeDelta)
        {
            if (BoatEngine.IsWorking)
            {
                if (AccelModifier > 0)
                {
                    Vector3 forwDir = _cachedTransform.forward.normalized;
                    // The y of 0.1 adds a small upward push, and the vector is no longer unit
                    // length after this change.
                    forwDir.y = 0.1f;
                
                    _accelerationForce = forwDir * ForwSpeed * _boatMass * AccelModifier * timeDelta;
                }
                else if (AccelModifier < 0)
                {
                    Vector3 backwDir =_cachedTransform.forward.normalized;
                    backwDir.y = 0f;
               
                    // AccelModifier is negative here, so the forward direction is reversed; with
                    // mass 100, BackwSpeed 100, AccelModifier -1 and deltaTime 0.02 the force is
                    // 200 along the backward direction.
                    _accelerationForce = backwDir * BackwSpeed * _boatMass * AccelModifier * timeDelta;
                }
                else
                {
                    _accelerationForce = Vector3.zero;
                }
            }
            else
            {
                _accelerationForce = Vector3.zero;
            }
        }

        #region Save\Load

        public void SetModel(BoatSaveModel boatSaveModel)
        {
            GasTank.SetModel(boatSaveModel.GasTankSaveModel);
            // The engine expects its state inside a BaseComponentsSaveModel, so its single save
            // model is wrapped before loading.
            var engineSaveModel = new BaseComponentsSaveModel();
            engineSaveModel.AddComponentOfSaveModel(boatSaveModel.EngineSaveModel);
            BoatEngine.SetModel(engineSaveModel);
            RepairSlot = new ItemHolderSlot(boatSaveModel.RepairSlot);
            FuelSlot = new ItemHolderSlot(boatSaveModel.FuelSlot);
        }

        public BoatSaveModel GetModel()
        {
            BoatSaveModel boatSaveModel = new BoatSaveModel
            {
                GasTankSaveModel = GasTank.GetModel(),
                EngineSaveModel = BoatEngine.GetModel(),
                RepairSlot = RepairSlot.GetModel(),
                FuelSlot = FuelSlot.GetModel()
            };
            return boatSaveModel;
        }

        #endregion

        #region Global model

        private GlobalBoatController _globalModel;

        // The view on the scene drives the engine of the boat's model on the global map
        public void SetDataModel(GlobalBoatController globalModel)
        {
            _globalModel = globalModel;
            // The scene view drives the global model's engine, assigned before Initialize so later
            // calls use that engine.
            BoatEngine = globalModel.BoatEngine;
            Initialize(globalModel.SpawnTag);
        }

        public GlobalBoatController GetGlobalModel()
        {
            return _globalModel;
        }

        public void TurnOffEngine()
        {
            BoatEngine.TurnOff();
        }

        // Writes the boat's place back to its model and removes the view from the scene
        public void ManualDestroy()
        {
            if (_globalModel != null)
            {
                _globalModel.UpdateLocalPosition(_cachedTransform.position, _cachedTransform.localEulerAngles);
            }

            Destroy(gameObject);
        }

        #endregion
        
        private void FixedUpdate()
        {
            // The sensor is read every physics step, before the Initialized flag is ever checked.
            CheckWaterSensorState();
            
            if (_inWater)
            {
                AddControlForcesToRigidBody();
                ApplyWaterPhysics();
            }
        }

        private void CheckWaterSensorState()
        {
            if (WaterSensor.InWater != _inWater)
            {
                _inWater = WaterSensor.InWater;
            }
        }
        
        private void AddControlForcesToRigidBody()
        {
            Vector3 combinedTorque = _rotationTorque + _stabilizationTorque;
            // Forces already include mass and deltaTime, so they are added with the default force
            // mode, and zero vectors are skipped.
            if (combinedTorque != Vector3.zero)
            {
                _boatRigidBody.AddTorque(combinedTorque);
            }

            if (_accelerationForce != Vector3.zero)
            {
                _boatRigidBody.AddForce(_accelerationForce);
            }
        }

        private void ApplyWaterPhysics()
        {
            // Buoyancy is optional, and it is only stepped here while the boat is in water.
            if (_buoyancy != null)
            { 
                _buoyancy.ManualUpdate();
            }
        }
    }
}
