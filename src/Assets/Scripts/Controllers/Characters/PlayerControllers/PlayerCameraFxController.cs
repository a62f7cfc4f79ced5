/*
 * Owns the player's three cameras and their fog, draw distance and clear settings, along with
 * camera shaking and screen effects. The constructor reads the player from the game manager, finds
 * the cameras through PlayerPartMarker components, then builds a normal and an underwater settings
 * bundle. SetCamerasMode picks a bundle and RefreshCamerasSettings applies it, placing the
 * long-distance camera's range right after the end of the main camera's. Death and respawn tilt
 * the main camera through coroutines started on the player.
 */
using System.Collections;
using Controllers.Characters.PlayerControllers.PlayerCameraModes;
using Controllers.Effects;
using Controllers.Map;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    public class PlayerCameraFxController
    {
        #region variables

        #region public

        public Camera PlayerCamera;
        public Camera PlayerHandsCamera;
        public Camera PlayerLongDistanceCamera;

        public CameraShaking CameraShaking;
        public CameraShakingAdvanced MainCameraShaking;
        public ScreenEffectsController ScreenEffects { get; private set; }

        #endregion

        #region private

        private GameManager _gameManager;
        private PlayerViewController _player;
        private Tools.CameraFogLayer _mainCameraFog;
        private Tools.CameraFogLayer _longDistCameraFog;
        private PlayerCameraMode _cameraMode;
        private PlayerCameraModeBase _normalMode;
        private PlayerCameraModeBase _underwaterMode;
        private PlayerCameraModeBase _currentMode;

        #endregion

        #endregion

        /// <summary>
        /// Cameras must be found before the shaking and display manager setup, since both use
        /// PlayerCamera. No mode is applied here, so the camera clip and fog values stay as they
        /// were until SetCamerasMode or SetMainCameraDrawDistance runs.
        /// </summary>
        public PlayerCameraFxController()
        {
            _gameManager = GameManager.Instance;
            _player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;

            InitCameras();
            InitCameraModes();

            //Тряска камеры
            CameraShaking = _player.GetComponent<CameraShaking>();
            CameraShaking.Initialize(_player.PlayerMovementController);

            MainCameraShaking = PlayerCamera.GetComponent<CameraShakingAdvanced>();
            _gameManager.DisplayManager.CurrentMainCamera = PlayerCamera;

            //Внутренний скрипт игрока, отвечающий за специальные эффекты
            ScreenEffects = _player.GetComponent<ScreenEffectsController>();
            ScreenEffects.Initialize(this);
        }

        private void InitCameraModes()
        {
            _normalMode = new PlayerCameraModeBase();
            _normalMode.FogColor = Color.grey;
            _normalMode.IsFogColorControlledFromOutside = true;
            // In normal mode the main camera reaches 500 and the long camera covers 500 to 2000.
            // Fog runs from 0.7 of 500, which is 350, out to 500.
            _normalMode.MainDrawDistance = 500;
            _normalMode.FarDrawDistance = 2000;
            _normalMode.DistPercentWhenStartFog = 0.7f;
            _normalMode.CamClearFlags = CameraClearFlags.Depth;
            _normalMode.LongDistCamClearFlags = CameraClearFlags.Nothing;
            _normalMode.BackgroundColor = Color.black;

            _underwaterMode = new PlayerCameraModeBase();
            _underwaterMode.FogColor = new Color(0.1f, 0.3f, 0.4f, 1f);
            _underwaterMode.IsFogColorControlledFromOutside = false;
            // In underwater mode the main camera reaches 15 and the long camera covers 15 to 30.
            // Fog starts at 0, and its colour is fixed here rather than set from outside.
            _underwaterMode.MainDrawDistance = 15;
            _underwaterMode.FarDrawDistance = 30;
            _underwaterMode.DistPercentWhenStartFog = 0;
            _underwaterMode.CamClearFlags = CameraClearFlags.Depth;
            _underwaterMode.LongDistCamClearFlags = CameraClearFlags.Nothing;
            _underwaterMode.BackgroundColor = new Color(0.1f, 0.3f, 0.4f, 1f);

            _currentMode = _normalMode;
        }

        private void InitCameras()
        {
            // A part type with no marker leaves its camera field null; if two markers share a
            // part, the later one wins.
            var cameras = _player.gameObject.GetComponentsInChildren<PlayerPartMarker>();

            foreach (var camera in cameras)
            {
                //разделяю камеры в целях контроля за дистанцией отображения до игрока.
                if (camera.PlayerPart == PlayerPart.MainPlayerCamera)
                {
                    PlayerCamera = camera.GetComponent<Camera>();
                    _mainCameraFog = camera.GetComponent<Tools.CameraFogLayer>();
                }

                else if (camera.PlayerPart == PlayerPart.LongDistancePlayerCamera)
                {
                    PlayerLongDistanceCamera = camera.GetComponent<Camera>();
                    _longDistCameraFog = camera.GetComponent<Tools.CameraFogLayer>();
                }

                else if (camera.PlayerPart == PlayerPart.HandsCamera)
                {
                    PlayerHandsCamera = camera.GetComponent<Camera>();
                }
            }
        }

        /// <summary>
        /// This is ignored in underwater mode, whose fog colour is fixed on refresh.
        /// </summary>
        public void SetFogColor(Color fogColor)
        {
            if (_currentMode.IsFogColorControlledFromOutside)
            {
                _mainCameraFog.FogColor = fogColor;
                _longDistCameraFog.FogColor = fogColor;
            }
        }

        /// <summary>
        /// This always edits the normal bundle. Under water, the new distance is stored and only
        /// takes effect after switching back to normal.
        /// </summary>
        public void SetMainCameraDrawDistance(float drawDist)
        {
            _normalMode.MainDrawDistance = drawDist;
            RefreshCamerasSettings();
        }

        /// <summary>
        /// Values other than Normal and Underwater change nothing.
        /// </summary>
        public void SetCamerasMode(PlayerCameraMode camMode)
        {
            if (camMode == PlayerCameraMode.Normal)
            {
                _currentMode = _normalMode;
                RefreshCamerasSettings();
            }
            else if (camMode == PlayerCameraMode.Underwater)
            {
                _currentMode = _underwaterMode;
                RefreshCamerasSettings();
            }
        }

        private void RefreshCamerasSettings()
        {
            //Смена дистанции
            PlayerCamera.farClipPlane = _currentMode.MainDrawDistance;
            // The long camera starts where the main camera ends, so the two ranges join without
            // overlap.
            PlayerLongDistanceCamera.nearClipPlane = _currentMode.MainDrawDistance;

            PlayerLongDistanceCamera.farClipPlane = _currentMode.FarDrawDistance;

            //Смена тумана
            _mainCameraFog.FogStartDistance = _currentMode.MainDrawDistance * _currentMode.DistPercentWhenStartFog;
            // Only the main camera's fog range is set; the long camera's fog keeps its own
            // distances.
            _mainCameraFog.FogEndDistance = _currentMode.MainDrawDistance;

            //Если цвет тумана не управляется гд, то устанавливаем один раз.
            if (!_currentMode.IsFogColorControlledFromOutside)
            {
                _mainCameraFog.FogColor = _currentMode.FogColor;
                _longDistCameraFog.FogColor = _currentMode.FogColor;
            }

            //Смена clear flags
            PlayerCamera.clearFlags = _currentMode.CamClearFlags;

            //Чтобы не было помех при рендере дальней камеры
            PlayerLongDistanceCamera.clearFlags = _currentMode.LongDistCamClearFlags;

            PlayerCamera.backgroundColor = _currentMode.BackgroundColor;
            PlayerLongDistanceCamera.backgroundColor = _currentMode.BackgroundColor;
        }

        #region Анимация при смерти и восстановлении

        /// <summary>
        /// The coroutine runs on the player's MonoBehaviour, so it stops if that object is
        /// deactivated.
        /// </summary>
        public void ShowDeathAnimation()
        {
            _player.StartCoroutine(ProcessDeathAnimation());
        }

        public void ShowRespawnAnimation()
        {
            _player.StartCoroutine(ProcessRespawnAnimation());
        }

        /// <summary>
        /// Snaps the camera straight at once, with no animation, unlike ProcessRespawnAnimation.
        /// </summary>
        public void ResetCameraRotation()
        {
            var camGo = PlayerCamera.transform;
            camGo.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Empties the hands and tilts the camera's x rotation to -90 over about one second,
        /// keeping y and z. It then waits 0.5 seconds, publishes on_player_respawn and opens
        /// AfterDeathDialog.
        /// </summary>
        IEnumerator ProcessDeathAnimation()
        {
            _player.PlayerEquipmentController.SetEmptyHands();

            var camGo = PlayerCamera.transform;
            var camRotStart = camGo.localRotation;

            var tempRot = camGo.localRotation.eulerAngles;
            tempRot.x = -90;
            var camRotFinish = Quaternion.Euler(tempRot);

            float animTime = 0f;
            while (animTime < 1f)
            {
                // Time is added before the wait, and Quaternion.Lerp clamps t to 1, so the last
                // step lands exactly on the final rotation. At 60 frames per second the loop takes
                // about 60 frames.
                animTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();

                camGo.localRotation = Quaternion.Lerp(camRotStart, camRotFinish, animTime);
            }

            yield return new WaitForSeconds(0.5f);

            _player.GlobalPlayer.ModelViewEventLink.Publish("on_player_respawn", null);

            GameManager.Instance.DisplayManager.ShowDialogView("AfterDeathDialog", null);
        }

        /// <summary>
        /// Mirrors the death animation back to an x rotation of 0, keeping the other Euler angles.
        /// After 0.5 seconds it re-enables the current equipment controller.
        /// </summary>
        IEnumerator ProcessRespawnAnimation()
        {
            var camGo = PlayerCamera.transform;
            var camRotStart = camGo.localRotation;

            var tempRot = camGo.localRotation.eulerAngles;
            tempRot.x = 0;
            var camRotFinish = Quaternion.Euler(tempRot);

            float animTime = 0f;
            while (animTime < 1f)
            {
                animTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();

                camGo.localRotation = Quaternion.Lerp(camRotStart, camRotFinish, animTime);
            }

            yield return new WaitForSeconds(0.5f);

            _player.PlayerEquipmentController.EnableCurrentController();
        }

        #endregion


        /// <summary>
        /// Returns the tracer held by ScreenEffects, which the constructor set.
        /// </summary>
        public ParticleSystem GetBulletTracer()
        {
            return ScreenEffects.BulletTracer;
        }
    }
}
