/*
 * Moves and turns the player's character each frame from input stored by the handler methods.
 * OnPlayerMove, OnRotation, OnPlayerJump and SetRunMode only record values, and ManualUpdate
 * consumes them. ManualUpdate first updates vertical velocity and landing damage. Then, unless the
 * player is in a car or boat, it builds a land or water move vector and, when not Locked, applies
 * rotation and moves the CharacterController. In a vehicle only the sky camera is turned.
 * Initialize must run first, because every later step reads the CharacterController and
 * PlayerViewController it fetches.
 */
using System;
using Assets.Scripts.Models.PlayerItems;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    /// <inheritdoc />
    /// <summary>
    /// Контроллер перемещения игрока
    /// </summary>
    public class PlayerMovementController : MonoBehaviour
    {
        /// <summary>
        /// Upper end of the rotation lerp: full-scale input turns up to 7 times faster than the
        /// smallest input.
        /// </summary>
        private const float RotationSpeedMultiplier = 7f;

        /// <summary>
        /// Upper end of the movement lerp in MoveCharacter, so strong input is amplified far more
        /// than weak input.
        /// </summary>
        private const float MoveSpeedMultiplier = 10f;

        private const float FullRotationValue = 60; // Параметр скорости вращения камеры

        // При ходьбае назад скорость перемещения составляет эту часть от обычной скорости
        private const float BackMoveCoefficient = 0.1f;

        // Минимальное разрешенное значение оборота по вертикали
        private const int MinimumY = -50;

        // Максимальное разрешенное значение оборота по вертикали
        private const int MaximumY = 50;

        /// <summary>
        /// Pitch is applied to this pivot. In water its forward vector is the swim direction, and
        /// the sky camera copies its rotation.
        /// </summary>
        public Transform CameraPivot;

        /// <summary>
        /// Accumulated yaw and pitch offsets. RotationY is clamped to MinimumY..MaximumY only
        /// outside auto-aim.
        /// </summary>
        [HideInInspector] public float RotationX;
        [HideInInspector] public float RotationY;

        private Transform _cachedTransform;

        //Ссылка на контроллер основного игрока
        private PlayerViewController _playerViewController;

        //Текущая скорость игрового перемещения
        private Vector3 _moveInputVector = new Vector3(0, 0, 0);

        //Текущее смещение перемещения игрока
        private Vector3 _moveDirectionPlayer = new Vector3(0, 0, 0);

        //Камера, отображающая небо
        private GameObject _skyCamera;
        /// <summary>
        /// Countdown in seconds until the next step or swim sound may play.
        /// </summary>
        private float _stepSoundTime;
        /// <summary>
        /// Base yaw that RotationX is added to. RotatePlayer re-bases it.
        /// </summary>
        private float _originalRotation;

        //Помогает определить направление игрока, если он перемещается в авто-прицел
        private Vector3 _manualViewVector;
        public float RunMultiplier = 2f;
        /// <summary>
        /// Vertical speed: set by a jump, reduced by gravity while airborne, and turned into damage
        /// on landing if it is fast enough.
        /// </summary>
        private float _jumpVelocity;
        /// <summary>
        /// Displacement accumulated while airborne. It is reset each grounded frame and by
        /// ResetPrevPosition.
        /// </summary>
        private Vector3 _playerPosChange;
        private Vector3 _playerPosPrev;
        /// <summary>
        /// x holds yaw input and z holds pitch input. The vector is cleared after each use in
        /// SetCurrentRotation.
        /// </summary>
        private Vector3 _rotationValue;

        public CharacterController CharacterController { get; private set; }
        public PlayerRespawnController RespawnController { get; private set; }
        /// <summary>
        /// When true, move input is zeroed, airborne gravity is not integrated, and neither
        /// rotation nor movement is applied.
        /// </summary>
        public bool Locked { get; set; }
        public bool RunMode { get; set; }
        public bool Jump { get; set; }
        public bool UnderWaterMode { get; set; }
        public bool InWaterMode { get; set; }
        public float Speed { get; set; }
        public float SensivityMult { get; set; }
        public Action<bool> RunModeChanged;
        public Action<Vector3> OnCharacterMove; //Действие, выполняемое при движении игрока

        /// <summary>
        /// Инициализация контроллера перемещения игрока
        /// </summary>
        public void Initialize()
        {
            this.Speed = 4;
            this.SensivityMult = 0.5f;

            // The respawn controller is created and initialized here, so RespawnController is null
            // until Initialize runs.
            RespawnController = new PlayerRespawnController();
            RespawnController.Initialize();
            CharacterController = gameObject.GetComponent<CharacterController>();
            _playerViewController = gameObject.GetComponent<PlayerViewController>();
            _cachedTransform = transform;
            _originalRotation = _cachedTransform.rotation.eulerAngles.y;
            // This must come after fetching _playerViewController, because ResetPrevPosition reads
            // its transform.
            ResetPrevPosition();
        }

        /// <summary>
        /// Мануальное обновление состояния контроллера перемещения игрока
        /// </summary>
        /// <param name="deltaTime">Интверал секунд, прошедший с последней проверка</param>
        public void ManualUpdate(float deltaTime)
        {
            // This runs first because it checks Jump, which is cleared at the end of this method.
            // So Jump stays true for exactly one ManualUpdate after OnPlayerJump.
            UpdateVelocityJump();

            if (_playerViewController.WorldInteractionController.CarController == null &&
                _playerViewController.WorldInteractionController.BoatController == null)
            {
                if (InWaterMode)
                {
                    MoveCharacterInWater();
                }
                else
                {
                    MoveCharacter();
                }

                // When Locked, the move vector is still built but never applied, and the next
                // frame overwrites it.
                if (!Locked)
                {
                    SetCurrentRotation();
                    ApplyMoveVector();
                }
            }
            else
            {
                RotateSkyCamera();
            }

            // _moveInputVector is not cleared here, so the last move input persists until
            // OnPlayerMove sends a new one.
            Jump = false;
        }

        /// <summary>
        /// Поворачивает игрока
        /// </summary>
        public void RotatePlayer(float angle)
        {
            // The heading is re-based after the turn so that SetCurrentRotation's Slerp target
            // starts from the new heading rather than snapping back.
            _cachedTransform.Rotate(Vector3.up, angle);
            _originalRotation = _cachedTransform.rotation.eulerAngles.y;
        }

        public void ResetPrevPosition()
        {
            _playerPosChange = Vector3.zero;
            // RestoreDataFromSaveModel calls this after loading so that no stale previous position
            // carries over.
            _playerPosPrev = this._playerViewController.CachedTransform.position;
        }

        /// <summary>
        /// Действие, выполняемое при прыжке игрка
        /// </summary>
        public void OnPlayerJump(float jumpSpeed)
        {
            Jump = true;
            _jumpVelocity = jumpSpeed;
        }

        /// <summary>
        /// Действие, выполняемое при нажатии на кнопки, отвечающие за перемещение игрока
        /// </summary>
        public void OnPlayerMove(Vector2 direction)
        {
            // Screen-style 2D input maps to local strafe (x) and forward (z).
            _moveInputVector.x = direction.x;
            _moveInputVector.z = direction.y;
        }

        public void SetRunMode(bool runModeState)
        {
            // Listeners are notified only when the state actually changes; repeated calls with the
            // same value stay silent.
            if (RunMode != runModeState && RunModeChanged != null)
            {
                RunModeChanged.Invoke(runModeState);
            }
            RunMode = runModeState;
        }

        /// <summary>
        /// Действие, выполняемое, когда пользователь осуществляет действия за перемещение камеры
        /// </summary>
        public void OnRotation(Vector2 value)
        {
            _rotationValue.x = value.x;
            _rotationValue.z = value.y;
        }

        private void UpdateVelocityJump()
        {
            if (CharacterController.isGrounded)
            {
                // The !Jump check keeps a jump requested this frame from being cancelled while the
                // controller still reports grounded.
                if (!Jump && Mathf.Abs(_jumpVelocity) > 0)
                {
                    // Physics.gravity.y is negative, so damage applies only when landing faster
                    // than one second of free fall. With gravity.y -9.81 and _jumpVelocity -19.62,
                    // the ratio is 2, giving 60 damage.
                    if (_jumpVelocity < Physics.gravity.y)
                    {
                        _playerViewController.MakeDamage(_jumpVelocity / Physics.gravity.y * 30f);
                    }

                    _jumpVelocity = 0;
                }

                ResetPrevPosition();
            }
            else
            {
                if (!InWaterMode && !Locked)
                {
                    // This integrates with Time.smoothDeltaTime, not the deltaTime passed to
                    // ManualUpdate.
                    _jumpVelocity += Physics.gravity.y * Time.smoothDeltaTime;

                    _playerPosChange += this._playerViewController.CachedTransform.position - _playerPosPrev;
                    _playerPosPrev = this._playerViewController.CachedTransform.position;
                }
            }
        }

        /// <summary>
        /// Осуществляет обновление информации о перемещении игрока
        /// </summary>
        private void MoveCharacter()
        {
            if (RunMode)
            {
                // Running forces full forward input, so sprinting always moves straight ahead.
                _moveInputVector.z = 1;
            }

            Vector2 multipliers = GetMultipliers(_moveInputVector);
            if (Locked)
            {
                _moveInputVector = Vector3.zero;
            }

            // Анимации перемещения
            float anim = _moveInputVector.x * Mathf.Lerp(1f, MoveSpeedMultiplier, multipliers.x);
            float forw = _moveInputVector.z * Mathf.Lerp(1f, MoveSpeedMultiplier, multipliers.y);
            anim *= SensivityMult;
            forw *= SensivityMult;

            // Walking backwards runs at a tenth of the forward rate.
            if (forw < 0)
            {
                forw *= BackMoveCoefficient;
            }
            
            anim = GameHelper.ConstrainToPlusMinusOne(anim);
            forw = GameHelper.ConstrainToPlusMinusOne(forw);

            // In auto-aim near an animal, movement follows the aim vector and uses only forward
            // input, so strafing is ignored. The vector comes from the previous frame's
            // SetCurrentRotation, which runs after this method.
            if (!(_playerViewController.WorldInteractionController.AutoAimMode &&
                  _playerViewController.WorldInteractionController.NearAnimal != null))
            {
                _moveDirectionPlayer = _playerViewController.CachedTransform.TransformDirection(new Vector3(anim, 0, forw));
            }
            else
            {
                _moveDirectionPlayer = _manualViewVector * forw;
            }

            // Flattening keeps camera pitch from tilting the walk direction.
            _moveDirectionPlayer.y = 0;

            if (RunMode)
            {
                // Если игрок в режиме спринта, ускоряем его движение
                _moveDirectionPlayer *= RunMultiplier;
            }

            // At Speed 4, full forward running gives 1 * 2 * 4 = 8 units per second horizontally.
            _moveDirectionPlayer *= Speed;

            //Определяем расстояние, на которое относительно своих предыдущих координат передвинулся игрок за последнее обновление
            Vector3 shift = _moveDirectionPlayer;
            shift.y = 0;
            float moveAlong = shift.magnitude;

            // BackMoveCoefficient doubles as the minimum horizontal speed that starts camera shake
            // and step sounds.
            if (moveAlong > BackMoveCoefficient)
            {
                _playerViewController.PlayerCameraFxController.MainCameraShaking.ShakeSpeed = moveAlong * 0.3f;
                _playerViewController.PlayerCameraFxController.MainCameraShaking.Looped = true;
                _playerViewController.PlayerCameraFxController.MainCameraShaking.IsShaking = true;
                PlayMoveSounds(moveAlong);
            }
            else
            {
                _playerViewController.PlayerCameraFxController.MainCameraShaking.IsShaking = false;
            }

            // Gravity is added every frame even when grounded, which keeps the controller pressed
            // to the ground. The jump velocity is added on top.
            _moveDirectionPlayer += Physics.gravity;
            _moveDirectionPlayer.y += _jumpVelocity;
        }

        /// <summary>
        /// Осуществляет обновление вектора перемещения игрока, если он находится в водоеме
        /// </summary>
        private void MoveCharacterInWater()
        {
            if(Locked)
            {
                _moveInputVector = Vector3.zero;
            }

            // Only forward input drives swimming. Backward input becomes 0 and strafe input is
            // ignored.
            float yMoveMultiplier = _moveInputVector.z;
            if (yMoveMultiplier < 0)
            {
                yMoveMultiplier = 0;
            }

            if (!(_playerViewController.WorldInteractionController.AutoAimMode &&
                  _playerViewController.WorldInteractionController.NearAnimal != null))
            {
                // The player swims where the camera pivot looks, including its pitch.
                _moveDirectionPlayer = CameraPivot.transform.forward.normalized;
            }
            else
            {
                _moveDirectionPlayer = _manualViewVector;
            }

            float speedMultiplier = 1f;
            if (!UnderWaterMode)
            {
                // Если игрок плавает на поверхности, то подавляем любые движения вверх - так его движение выглядит естественнее
                if (_moveDirectionPlayer.y > -0.2f)
                {
                    _moveDirectionPlayer.y = 0;
                }
                _moveDirectionPlayer.Normalize();
            }
            else
            {
                // Если игрок под водой, то скорость перемещения ровно вдвое ниже
                speedMultiplier = 0.5f;

                // Under water, any jump or fall speed is discarded.
                _jumpVelocity = 0;
            }

            // At Speed 4, under water with full forward input, the speed is 4 * 0.5 * 1 = 2 units
            // per second.
            _moveDirectionPlayer *= Speed * speedMultiplier * yMoveMultiplier;

            if (_playerViewController.PlayerCameraFxController.MainCameraShaking.IsShaking)
            {
                _playerViewController.PlayerCameraFxController.MainCameraShaking.IsShaking = false;
            }

            float moveAlong = _moveDirectionPlayer.magnitude;
            PlayMoveSounds(moveAlong);
        }

        /// <summary>
        /// Осуществляет перемещение контроллера игрока
        /// </summary>
        private void ApplyMoveVector()
        {
            // OnCharacterMove receives the requested delta, which may differ from what
            // CharacterController.Move actually achieves after collisions.
            Vector3 delta = _moveDirectionPlayer * Time.smoothDeltaTime;
            CharacterController.Move(delta);

            if (this.OnCharacterMove != null)
            {
                this.OnCharacterMove.Invoke(delta);
            }

            // The vector is cleared so that each frame's movement is built fresh.
            _moveDirectionPlayer = Vector3.zero;
        }

        /// <summary>
        /// Осуществляет обновление информации о текущем угле камеры игрока
        /// </summary>
        private void SetCurrentRotation()
        {
            Vector2 multipliers = GetMultipliers(_rotationValue);

            // An input of 0.2 gives Lerp(1, 7, 0.2) = 2.2, so 0.2 * 60 * 2.2 * 1.5 = 39.6 degrees
            // are added at SensivityMult 0.5.
            RotationX += _rotationValue.x * FullRotationValue * Mathf.Lerp(1f, RotationSpeedMultiplier, multipliers.x) * (1 + SensivityMult);
            RotationY += _rotationValue.z * FullRotationValue * Mathf.Lerp(1f, RotationSpeedMultiplier, multipliers.y) * (1 + SensivityMult);

            _rotationValue = Vector3.zero;

            _manualViewVector = Vector3.zero;
            // In auto-aim, the pivot points straight at the animal's position raised by
            // AutoAimYOffset. RotationX and RotationY keep accumulating without being applied or
            // clamped.
            if (_playerViewController.WorldInteractionController.AutoAimMode &&
                _playerViewController.WorldInteractionController.NearAnimal != null)
            {
                //Определяем, каким образом игрок повернут относительно своего врага, и поворачиваем его строго на него
                Vector3 direction = _playerViewController.WorldInteractionController.NearAnimal.CachedTransform.position;
                direction.y += _playerViewController.WorldInteractionController.NearAnimal.AutoAimYOffset;
                _manualViewVector = direction - CameraPivot.transform.position;
                _manualViewVector = Vector3.Normalize(_manualViewVector);

                CameraPivot.forward = _manualViewVector;
            }
            else
            {
                //Определяем максимально возможные значения по осям Х и У для обзора из-за игрока
                RotationY = Mathf.Clamp(RotationY, MinimumY, MaximumY);

                //Обновляем значения обзора игрока
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, _originalRotation + RotationX, 0), 0.8f);
                CameraPivot.localRotation = Quaternion.Slerp(CameraPivot.localRotation, Quaternion.Euler(CameraPivot.localRotation.x - RotationY, 0f, 0), 0.8f);
            }

            // Called after every rotation change so that the sky camera's view follows the pivot.
            RotateSkyCamera();
        }

        /// <summary>
        /// Проигрывает шаги персонажа
        /// </summary>
        private void PlayMoveSounds(float moveAmount = 0)
        {
            // Below the threshold, the method returns before the countdown, so the timer pauses
            // while the player stands still.
            if (moveAmount <= BackMoveCoefficient)
            {
                return;
            }
            if (_stepSoundTime <= 0f)
            {
                if (UnderWaterMode)
                {
                    // Under water no sound plays; only the delay is reset.
                    _stepSoundTime = moveAmount;
                }
                else
                {
                    if (InWaterMode)
                    {
                        // Random.Range with int bounds excludes the maximum, so swim sounds 1 to 3
                        // and ground steps 0 to 2 are picked.
                        _playerViewController.GameManager.SoundManager.PlayGameFxForced("swim_" + UnityEngine.Random.Range(1, 4), 0f, 1f, false);
                        // The interval shrinks with speed: moving at 4 gives 0.75 s between
                        // sounds, and moving at 8 gives 0.375 s.
                        _stepSoundTime = 3f / moveAmount;
                    }
                    else
                    {
                        if (CharacterController.isGrounded)
                        {
                            // In the air no step sound plays, but the timer is still reset below.
                            _playerViewController.GameManager.SoundManager.PlayGameFxForced("ground_step_" + UnityEngine.Random.Range(0, 3), 0f, 1f, false);
                        }
                        _stepSoundTime = 3f / moveAmount;
                    }
                }
            }
            else
            {
                _stepSoundTime -= Time.deltaTime;
            }
        }

        /// <summary>
        /// Поворачивает камеру неба так, чтобы она смотрела в том же направлении, что и камера пользователя
        /// </summary>
        private void RotateSkyCamera()
        {
            // The sky camera is fetched lazily. The call that first finds it only stores it, and
            // rotation is copied from the next call on.
            if (this._playerViewController.GameManager.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController != null)
            {
                if (this._playerViewController.GameManager.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController.NatureEnvironmentController.SkyTimeChangeController != null)
                {
                    if (this._skyCamera != null)
                    {
                        this._skyCamera.transform.rotation = CameraPivot.transform.rotation;
                    }
                    else
                    {
                        this._skyCamera = this._playerViewController.GameManager.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController.NatureEnvironmentController.SkyTimeChangeController.SkyboxCamera;
                    }
                }
            }
        }

        private Vector2 GetMultipliers(Vector3 fingerInputOriginal)
        {
            // Returns absolute input per axis, capped at 1, for use as lerp factors. For example,
            // (-1.5, 0, 0.3) gives (1, 0.3).
            var fingerInput = new Vector2(Mathf.Abs(fingerInputOriginal.x), Mathf.Abs(fingerInputOriginal.z));

            if (fingerInput.x > 1)
                fingerInput.x = 1;
            if (fingerInput.y > 1)
                fingerInput.y = 1;

            return fingerInput;
        }
    }
}
