/*
 * Moves and turns a first-person player through a CharacterController, driven by an external
 * caller of ManualUpdate rather than by Unity's own update loop. Input arrives between frames
 * through OnPlayerMove, OnRotation, OnPlayerJump and SetRunMode and is stored in fields. Each
 * frame first integrates the vertical jump or fall velocity, then builds a per-second velocity for
 * land or water, then applies look rotation and the move. Rotation input, the move vector and the
 * Jump flag are consumed every frame, but the move input persists until replaced. Initialize must
 * run first because every step reads the components it caches.
 */
using System;
using Controllers.MainManagers;
using Models.PlayerItems;
using Tools;
using UI.UiHelpScripts;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    public class PlayerMovementController : MonoBehaviour
    {
        private const float RotationSpeedMultiplier = 7;
        private const float MoveSpeedMultiplier = 10;
        /// <summary>
        /// Degrees of turn per unit of rotation input, before the speed curve and sensitivity are
        /// applied.
        /// </summary>
        private const float FullRotationValue = 60;
        /// <summary>
        /// Does two jobs: it scales backward land movement, and it is the minimum move magnitude
        /// that starts camera shake and step sounds.
        /// </summary>
        private const float BackMoveCoefficient = 0.1f;
        /// <summary>
        /// Pitch limits in degrees for RotationVertical.
        /// </summary>
        private const int MinimumY = -50;
        private const int MaximumY = 50;

        public CharacterController CharacterController { get; private set; }

        public float TestValue = 0.5f;
        public Transform CameraPivot;
        public PlayerRespawnController RespawnController { get; private set; }

        public bool Locked { get; set; }

        public bool RunMode { get; set; }
        public float RunMultiplier = 2.0f;
        public bool Jump { get; set; }
        public bool UnderWaterMode { get; set; }
        public bool InWaterMode { get; set; }
        public float Speed { get; set; }
        public float SensivityMult { get; set; }

        public Action<bool> RunModeChanged;
        public Action<Vector3> OnCharacterMove;

        [HideInInspector] public float RotationHorizontal = 0;
        [HideInInspector] public float RotationVertical = 0;
        [HideInInspector] public float KickbackVertical = 0;
        [HideInInspector] public float KickbackHorizontal = 0;
        /// <summary>
        /// Holds strafe in x and forward in z from OnPlayerMove; it is not cleared each frame, so
        /// the last input keeps acting until replaced.
        /// </summary>
        private Vector3 _moveInputVector = new Vector3(0, 0, 0);

        private Vector3 _moveDirectionPlayer = new Vector3(0, 0, 0);
        private Transform _cachedTransform;
        private PlayerViewController _playerViewController;
        private GameObject _skyCamera;
        private float _stepSoundTime;
        public float _originalRotation = 0;
        /// <summary>
        /// Vertical speed added to movement: set positive by a jump, lowered by gravity each
        /// airborne frame, and read on landing for fall damage.
        /// </summary>
        private float _jumpVelocity;
        /// <summary>
        /// Accumulates the player's displacement while airborne, and is reset whenever grounded.
        /// </summary>
        private Vector3 _playerPosChange;
        private Vector3 _playerPosPrev;
        private Vector3 _rotationValue;

        /// <summary>
        /// Order matters: the view controller must be fetched before ResetPrevPosition, which reads
        /// its transform.
        /// </summary>
        public void Initialize()
        {
            Speed = 4;
            SensivityMult = 0.5f;
            RespawnController = new PlayerRespawnController();
            RespawnController.Initialize();
            CharacterController = this.GetComponent<CharacterController>();
            _playerViewController = GetComponent<PlayerViewController>();
            _cachedTransform = transform;
            _originalRotation = this._cachedTransform.rotation.eulerAngles.y;
            ResetPrevPosition();
        }

        public void ManualUpdate(float deltaTime)
        {
            UpdateVelocityJump();
            // Inside transport, no movement or look input is applied; only the sky camera keeps
            // following the pivot.
            if (!_playerViewController.WorldInteractionController.IsPlayerInsideTransport())
            {
                if (InWaterMode)
                {
                    MoveCharacterInWater();
                }
                else
                {
                    MoveCharacter();
                }

                // When Locked, the velocity is still computed but not applied, and _rotationValue
                // is not cleared, so the stored look input waits until unlock.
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

            // Cleared every frame, so UpdateVelocityJump sees Jump as true only on the frame after
            // OnPlayerJump.
            Jump = false;
        }

        private void UpdateVelocityJump()
        {
            if (CharacterController.isGrounded)
            {
                // The !Jump test keeps the still-grounded jump frame from wiping the velocity that
                // OnPlayerJump just set.
                if (!Jump && Mathf.Abs(_jumpVelocity) > 0)
                {
                    if (_jumpVelocity < Physics.gravity.y)
                    {
                        // Fall damage scales with landing speed relative to gravity. For example,
                        // with gravity.y at -9.81, a velocity of -19.62 gives a ratio of 2 and
                        // deals 60 damage; anything no faster than one gravity unit deals none.
                        _playerViewController.MakeDamage(_jumpVelocity / Physics.gravity.y * 30);
                    }

                    _jumpVelocity = 0;
                }

                ResetPrevPosition();
            }
            else
            {
                if (!InWaterMode && !Locked && !_playerViewController.WorldInteractionController.IsPlayerInsideTransport())
                {
                    // Gravity builds up only for free land falls; water, lock and transport freeze
                    // the velocity.
                    _jumpVelocity += Physics.gravity.y * Time.smoothDeltaTime;
                    _playerPosChange += _playerViewController.CachedTransform.position - _playerPosPrev;
                    _playerPosPrev = _playerViewController.CachedTransform.position;
                }
            }
        }


        private void MoveCharacter()
        {
            // Running writes full forward into the stored input, so it persists after run mode
            // ends until new input arrives.
            if (RunMode)
                _moveInputVector.z = 1.0f;
            // The multipliers are taken before a lock zeroes the input, but a locked frame then
            // multiplies them by zero.
            Vector2 multipliers = GetMultipliers(_moveInputVector);
            if (Locked)
            {
                _moveInputVector = Vector3.zero;
            }

            // Small inputs are amplified by a curve from 1 to 10. For example, z=0.1 gives Lerp
            // 1.9, v=0.19, and with sensitivity 0.5 the result is 0.285. z=0.5 gives 5.5, then
            // 2.75, then 4.125, which saturates at one.
            float h = _moveInputVector.x * Mathf.Lerp(1, MoveSpeedMultiplier, multipliers.x);
            float v = _moveInputVector.z * Mathf.Lerp(1, MoveSpeedMultiplier, multipliers.y);
            h *= 1 + SensivityMult;
            v *= 1 + SensivityMult;
            if (v < 0)
            {
                // Backward input keeps only a tenth of its size, so retreating is much slower than
                // advancing.
                v *= BackMoveCoefficient;
            }

            h = UI.GameHelper.ConstrainToPlusMinusOne(h);
            v = UI.GameHelper.ConstrainToPlusMinusOne(v);

            // Converts the local input to world space using the player's yaw; zeroing y keeps
            // ground speed from tilting.
            _moveDirectionPlayer =
                _playerViewController.CachedTransform.TransformDirection(new Vector3(h, 0.0f, v));

            _moveDirectionPlayer.y = 0;
            if (RunMode)
                _moveDirectionPlayer *= RunMultiplier;
            // For example, full forward while running gives 1 * RunMultiplier 2 * Speed 4 = 8
            // units per second.
            _moveDirectionPlayer *= Speed;
            Vector3 moveDirection = _moveDirectionPlayer;
            moveDirection.y = 0;
            float moveAmount = moveDirection.magnitude;
            if (moveAmount > BackMoveCoefficient)
            {
                _playerViewController.PlayerCameraFxController.MainCameraShaking.ShakeSpeed = moveAmount * 0.3f;
                _playerViewController.PlayerCameraFxController.MainCameraShaking.Looped = true;
                _playerViewController.PlayerCameraFxController.MainCameraShaking.IsShaking = true;
                PlayMoveSounds(moveAmount);
            }
            else
            {
                _playerViewController.PlayerCameraFxController.MainCameraShaking.IsShaking = false;
            }

            // The full gravity vector is added every frame as a constant downward push, and the
            // jump velocity is added on top.
            _moveDirectionPlayer += Physics.gravity;
            _moveDirectionPlayer.y += _jumpVelocity;
        }

        /// <summary>
        /// Swimming follows the camera pivot's forward direction; only forward input counts, and
        /// backward input becomes zero.
        /// </summary>
        private void MoveCharacterInWater()
        {
            if (Locked)
            {
                _moveInputVector = Vector3.zero;
            }

            float v = _moveInputVector.z;
            if (v < 0)
            {
                v = 0;
            }

            _moveDirectionPlayer = CameraPivot.transform.forward.normalized;
            float multiplier = 1f;
            if (!UnderWaterMode)
            {
                // At the surface, pitch is dropped unless the view points clearly downward (y at
                // or below -0.2), which lets the player dive. A straight-up view yields a zero
                // vector.
                if (_moveDirectionPlayer.y > -0.2f)
                    _moveDirectionPlayer.y = 0;
                _moveDirectionPlayer.Normalize();
            }
            else
            {
                // Under water, movement is full 3D at half speed, and any jump or fall velocity is
                // discarded.
                multiplier = 0.5f;
                _jumpVelocity = 0;
            }

            // For example, with Speed 4, under water and full forward, the result is 2 units per
            // second along the view.
            _moveDirectionPlayer *= Speed * multiplier * v;
            if (_playerViewController.PlayerCameraFxController.MainCameraShaking.IsShaking)
            {
                _playerViewController.PlayerCameraFxController.MainCameraShaking.IsShaking = false;
            }

            float moveAmount = _moveDirectionPlayer.magnitude;
            PlayMoveSounds(moveAmount);
        }

        private void ApplyMoveVector()
        {
            // The velocity is per second, so it is scaled by Time.smoothDeltaTime. Listeners then
            // receive the displacement requested for this frame, not a velocity.
            Vector3 moveVector = _moveDirectionPlayer * Time.smoothDeltaTime;
            CharacterController.Move(moveVector);
            if (OnCharacterMove != null)
            {
                OnCharacterMove(moveVector);
            }

            // Cleared so that each frame must rebuild the velocity from scratch.
            _moveDirectionPlayer = Vector3.zero;
        }

        private void SetCurrentRotation()
        {
            Vector2 multipliers = GetMultipliers(_rotationValue);
            // Turning uses a curve from 1 to 7 on the input size, times 60 and times the
            // sensitivity factor. For example, x=0.1 gives Lerp 1.6, and 0.1*60*1.6*1.5 gives 14.4
            // degrees. x=0.01 gives about 0.95 degrees.
            RotationHorizontal += _rotationValue.x * FullRotationValue * Mathf.Lerp(1, RotationSpeedMultiplier, multipliers.x) *
                              (1 + SensivityMult);
            RotationVertical += _rotationValue.z * FullRotationValue * Mathf.Lerp(1, RotationSpeedMultiplier, multipliers.y) *
                            (1 + SensivityMult);
            RotationVertical = Mathf.Clamp(RotationVertical, MinimumY, MaximumY); // vertical
            RotationHorizontal = GameHelper.ClampToPlusMinus180Degrees(RotationHorizontal);
            // Kickback only applies when the rotation input is near zero; any real look input
            // cancels the camera's kickback instead.
            if (Math.Abs(_rotationValue.x) < 0.005 && Math.Abs(_rotationValue.z) < 0.005)
            {
                ApplyKickback();
            }
            else
            {
                _playerViewController.PlayerCameraFxController.CameraShaking.CancelKickback();
            }

            _rotationValue = Vector3.zero;

            // Auto-aim adds the full angle to its target, which can push pitch beyond the limits,
            // so the clamp is repeated afterwards.
            ApplyAutoAim();
            // A Slerp factor of 0.8 moves 80% of the way toward the target yaw on each call, which
            // gives slight smoothing.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, RotationHorizontal, 0),
                0.8f);

            RotationVertical = Mathf.Clamp(RotationVertical, MinimumY, MaximumY);
            // The pitch is negated because a positive RotationVertical should look up, while a
            // positive X rotation tilts down.
            CameraPivot.localRotation = Quaternion.Slerp(CameraPivot.localRotation,
                Quaternion.Euler(-RotationVertical, 0, 0),
                0.8f);
            RotateSkyCamera();
        }

        /// <summary>
        /// Adding the difference sets the angle equal to the kickback value, so any nonzero
        /// kickback replaces the angle outright.
        /// </summary>
        private void ApplyKickback()
        {
            if (KickbackVertical != 0)
            {
                RotationVertical += KickbackVertical - RotationVertical;
            }

            if (KickbackHorizontal != 0)
            {
                RotationHorizontal += KickbackHorizontal - RotationHorizontal;
            }
        }

        private void ApplyAutoAim()
        {
            if (_playerViewController.PlayerAutoAimController.AutoAimMode &&
                _playerViewController.PlayerAutoAimController.CurrentTargetAimData.Target != null)
            {
                AimData currentTargetData = _playerViewController.PlayerAutoAimController.CurrentTargetAimData;
                Vector3 cameraForwardOriginal = CameraPivot.forward;
                Vector3 toTargetVector = currentTargetData.FromPlayerToTargetVector;

                Vector3 cameraForward = cameraForwardOriginal;
                cameraForward.y = 0;
                Vector3 fromPlayerToTarget = toTargetVector;
                fromPlayerToTarget.y = 0;

                //horizontal component
                float horizontalAngle = Vector3.Angle(cameraForward, fromPlayerToTarget);
                Vector3 horizontalCross = Vector3.Cross(cameraForward, fromPlayerToTarget);
                if (horizontalCross.y < 0)
                {
                    horizontalAngle = -horizontalAngle;
                }

                //vertical component
                cameraForwardOriginal.Normalize();
                toTargetVector.Normalize();
                // Both pitches are unsigned angles from the horizontal. They are subtracted when
                // camera and target lie on the same side of the horizon, and added when they lie
                // on opposite sides.
                float cameraPitch = Vector3.Angle(cameraForwardOriginal, cameraForward);
                float targetPitch = Vector3.Angle(fromPlayerToTarget, toTargetVector);

                float verticalAngle = 0;
                if (cameraForwardOriginal.y > 0 && toTargetVector.y > 0)
                {
                    if (cameraForwardOriginal.y > toTargetVector.y)
                    {
                        verticalAngle = cameraPitch - targetPitch;
                    }
                    else
                    {
                        verticalAngle = targetPitch - cameraPitch;
                    }
                }
                else if (cameraForwardOriginal.y < 0 && toTargetVector.y < 0)
                {
                    if (cameraForwardOriginal.y > toTargetVector.y)
                    {
                        verticalAngle = targetPitch - cameraPitch;
                    }
                    else
                    {
                        verticalAngle = cameraPitch - targetPitch;
                    }
                }
                else
                {
                    verticalAngle = cameraPitch + targetPitch;
                }

                // The correction points down when the camera is higher than the target. For
                // example, camera at 30 up and target at 10 up give 20, which becomes -20. Camera
                // at 10 up and target at 20 down give 30, which becomes -30.
                if (cameraForwardOriginal.y > toTargetVector.y)
                {
                    verticalAngle = -verticalAngle;
                }

                RotationHorizontal += horizontalAngle;
                RotationVertical += verticalAngle;
            }
        }

        /// <summary>
        /// Step sounds run on a countdown. When it expires, a clip plays and the next interval is
        /// 3/moveAmount, so at 6 units per second steps come every 0.5 seconds. Below the movement
        /// threshold nothing happens, including the countdown.
        /// </summary>
        private void PlayMoveSounds(float moveAmount = 0)
        {
            if (moveAmount <= BackMoveCoefficient)
            {
                return;
            }

            if (_stepSoundTime <= 0)
            {
                if (UnderWaterMode)
                {
                    // Under water, no sound plays, but the timer is still rearmed.
                    _stepSoundTime = moveAmount;
                }
                else if (InWaterMode)
                {
                    // Range with ints excludes the max, so the clip picked is one of swim_1 to
                    // swim_3, or ground_step_0 to ground_step_2 below.
                    SoundManager.Instance.PlayGameFxForced("swim_" + UnityEngine.Random.Range(1, 4), 0, 1, false);
                    _stepSoundTime = 3f / moveAmount;
                }
                else
                {
                    if (CharacterController.isGrounded)
                    {
                        SoundManager.Instance.PlayGameFxForced("ground_step_" + UnityEngine.Random.Range(0, 3), 0, 1,
                            false);
                    }

                    // An airborne player gets no sound, but the interval restarts anyway.
                    _stepSoundTime = 3f / moveAmount;
                }
            }
            else
            {
                _stepSoundTime -= Time.deltaTime;
            }
        }

        /// <summary>
        /// Copies the pivot's world rotation to the skybox camera. The first call that finds the
        /// camera only caches it, so rotation starts on the next call.
        /// </summary>
        private void RotateSkyCamera()
        {
            if (GameManager.Instance.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController != null)
            {
                if (GameManager.Instance.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController.NatureEnvironmentController.SkyTimeChangeController!= null)
                {
                    if (_skyCamera != null)
                    {
                        this._skyCamera.transform.rotation = this.CameraPivot.transform.rotation;
                    }
                    else
                    {
                        _skyCamera = GameManager.Instance.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController.NatureEnvironmentController.SkyTimeChangeController.SkyboxCamera;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the absolute x and z of the input, each capped at one, for use as Lerp factors;
        /// y is ignored.
        /// </summary>
        private Vector2 GetMultipliers(Vector3 fingerInputOriginal)
        {
            Vector2 multipliers =
                new Vector2(Mathf.Abs(fingerInputOriginal.x), Mathf.Abs(fingerInputOriginal.z));
            if (multipliers.x > 1)
            {
                multipliers.x = 1;
            }

            if (multipliers.y > 1)
            {
                multipliers.y = 1;
            }

            return multipliers;
        }

        public void RotatePlayer(float angle)
        {
            // Turns around the world up axis and records the resulting yaw in _originalRotation.
            this._cachedTransform.Rotate(Vector3.up, angle);
            this._originalRotation = this._cachedTransform.rotation.eulerAngles.y;
        }

        public void ResetPrevPosition()
        {
            _playerPosChange = Vector3.zero;
            _playerPosPrev = _playerViewController.CachedTransform.position;
        }

        /// <summary>
        /// Sets Jump together with the velocity, so the grounded check does not clear the velocity
        /// on the launch frame.
        /// </summary>
        public void OnPlayerJump(float jumpSpeed)
        {
            Jump = true;
            _jumpVelocity = jumpSpeed;
        }

        public void OnPlayerMove(Vector2 direction)
        {
            _moveInputVector.x = direction.x;
            _moveInputVector.z = direction.y;
        }

        /// <summary>
        /// The event fires only on a real change, and before RunMode takes the new value.
        /// </summary>
        public void SetRunMode(bool runModeState)
        {
            if (RunMode != runModeState && RunModeChanged != null)
            {
                RunModeChanged(runModeState);
            }

            RunMode = runModeState;
        }

        public void OnRotation(Vector2 value)
        {
            _rotationValue.x = value.x;
            _rotationValue.z = value.y;
        }

        /// <summary>
        /// Zeroing the velocity here means the next landing deals no fall damage.
        /// </summary>
        public void ResetJumpVelocity()
        {
            _jumpVelocity = 0;
            ResetPrevPosition();
        }
    }
}
