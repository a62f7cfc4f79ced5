/*
 * Drives the player's cameras. It finds the main, long-distance and hands cameras among the
 * player's marked children and keeps two settings modes, normal and underwater. It pushes the
 * active mode's clip planes, fog, clear flags and background onto the cameras. The main camera
 * draws up to MainDrawDistance, and the long-distance camera draws from there to FarDrawDistance.
 * Death and respawn run as coroutines that tilt the main camera, then hand control back to the
 * game logic or the equipment controller.
 */
using System.Collections;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerCameraModes;
using Assets.Scripts.Controllers.Effects;
using Assets.Scripts.Controllers.Effects.Animation;
using Assets.Scripts.Models.Global;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Tools;
using Entities;
using Logic;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
	public class PlayerCameraFxController
	{
		public ScreenEffectsController ScreenEffects { get; private set; }
		public Camera PlayerCamera;
		public Camera PlayerHandsCamera;
		public Camera PlayerLongDistanceCamera;

		public CameraShaking CameraShaking;
		public CameraShakingAdvanced MainCameraShaking;

		GameManager _gameManager;
		PlayerViewController _player;
		
		CameraFogLayer _mainCameraFog;
		CameraFogLayer _longDistCameraFog;
		
		PlayerCameraMode _cameraMode;
		
		PlayerCameraModeBase _normalMode;
		PlayerCameraModeBase _underwaterMode;
		PlayerCameraModeBase _currentMode;

		/// <summary>
		/// The cameras must be found before the shaking component is read from PlayerCamera. No
		/// mode is applied to the cameras until SetCamerasMode or SetMainCameraDrawDistance is
		/// called.
		/// </summary>
		public PlayerCameraFxController()
		{
			_gameManager = GameManager.Instance;
			_player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
			InitCameras();
			InitCameraModes();

			CameraShaking = _player.GetComponent<CameraShaking>();
			MainCameraShaking = PlayerCamera.GetComponent<CameraShakingAdvanced>();

			_gameManager.DisplayManager.CurrentMainCamera = PlayerCamera;
			
			ScreenEffects = _player.GetComponent<ScreenEffectsController>();
			ScreenEffects.Initialize(this);
		}

		/// <summary>
		/// Normal mode fogs the main view from 70% of its draw distance to the end of that distance
		/// (350 to 500). The far camera covers 500 to 2000, and the fog colour is set from outside.
		/// Underwater mode fogs from 0 to 15, the far camera covers 15 to 30, and the fog colour is
		/// fixed.
		/// </summary>
		void InitCameraModes()
		{
			_normalMode = new PlayerCameraModeBase();
			_normalMode.FogColor = Color.grey;
			_normalMode.IsFogColorControlledFromOutside = true;
			_normalMode.MainDrawDistance = 500;
			_normalMode.FarDrawDistance = 2000;
			_normalMode.DistPercentWhenStartFog = 0.7f;
			_normalMode.CamClearFlags = CameraClearFlags.Depth;
			_normalMode.LongDistCamClearFlags = CameraClearFlags.Nothing;
			_normalMode.BackgroundColor = Color.black;

			_underwaterMode = new PlayerCameraModeBase();
			_underwaterMode.FogColor = new Color(0.1f, 0.3f, 0.4f);
			_underwaterMode.IsFogColorControlledFromOutside = false;
			_underwaterMode.MainDrawDistance = 15;
			_underwaterMode.FarDrawDistance = 30;
			_underwaterMode.DistPercentWhenStartFog = 0f;
			_underwaterMode.CamClearFlags = CameraClearFlags.Depth;
			_underwaterMode.LongDistCamClearFlags = CameraClearFlags.Nothing;
			_underwaterMode.BackgroundColor = new Color(0.1f, 0.3f, 0.4f);

			_currentMode = _normalMode;
		}

		void InitCameras()
		{
			// Markers for other parts are ignored. If two markers share a part, the later one
			// wins. A missing part leaves its fields null.
			var playerCameras = _player.gameObject.GetComponentsInChildren<PlayerPartMarker>();
			foreach (var playerCamera in playerCameras)
			{
				if (playerCamera.PlayerPart == PlayerPart.MainPlayerCamera)
				{
					PlayerCamera = playerCamera.GetComponent<Camera>();
					_mainCameraFog = playerCamera.GetComponent<CameraFogLayer>();
				}
				else if (playerCamera.PlayerPart == PlayerPart.LongDistancePlayerCamera)
				{
					PlayerLongDistanceCamera = playerCamera.GetComponent<Camera>();
					_longDistCameraFog = playerCamera.GetComponent<CameraFogLayer>();
				} else if (playerCamera.PlayerPart == PlayerPart.HandsCamera)
				{
					PlayerHandsCamera = playerCamera.GetComponent<Camera>();
				}
			}
		}

		/// <summary>
		/// Has no effect while underwater, because that mode sets its own fog colour.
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
		/// Changes only the normal mode. While underwater, the new distance takes effect once
		/// normal mode is active again.
		/// </summary>
		public void SetMainCameraDrawDistance(float drawDist)
		{
			_normalMode.MainDrawDistance = drawDist;
			RefreshCamerasSettings();
		}

		public void SetCamerasMode(PlayerCameraMode camMode)
		{
			if (camMode == PlayerCameraMode.Normal)
			{
				_currentMode = _normalMode;
				RefreshCamerasSettings();
			} else if (camMode == PlayerCameraMode.Underwater)
			{
				_currentMode = _underwaterMode;
				RefreshCamerasSettings();
			}
		}

		/// <summary>
		/// The long camera's near plane equals the main camera's far plane, so the two ranges meet
		/// without a gap or an overlap. Only the main camera's fog gets start and end distances;
		/// the long camera's fog only receives the colour. Depth clear flags keep what is already
		/// in the colour buffer.
		/// </summary>
		void RefreshCamerasSettings()
		{
			PlayerCamera.farClipPlane = _currentMode.MainDrawDistance;
			PlayerLongDistanceCamera.nearClipPlane = _currentMode.MainDrawDistance;
			PlayerLongDistanceCamera.farClipPlane = _currentMode.FarDrawDistance;

			_mainCameraFog.FogStartDistance = _currentMode.MainDrawDistance * _currentMode.DistPercentWhenStartFog;
			_mainCameraFog.FogEndDistance = _currentMode.MainDrawDistance;
			
			if (!_currentMode.IsFogColorControlledFromOutside)
			{
				_mainCameraFog.FogColor = _currentMode.FogColor;
				_longDistCameraFog.FogColor = _currentMode.FogColor;
			}

			PlayerCamera.clearFlags = _currentMode.CamClearFlags;
			PlayerLongDistanceCamera.clearFlags = _currentMode.LongDistCamClearFlags;
			
			PlayerCamera.backgroundColor = _currentMode.BackgroundColor;
			PlayerLongDistanceCamera.backgroundColor = _currentMode.BackgroundColor;
		}

		/// <summary>
		/// This class is not a MonoBehaviour, so its coroutines run on the player component.
		/// </summary>
		public void ShowDeathAnimation()
		{
			_player.StartCoroutine(ProcessDeathAnimation());
		}

		public void ShowRespawnAnimation()
		{
			_player.StartCoroutine(ProcessRespawnAnimation());
		}

		public void ResetCameraRotation()
		{
			var playerCamTransform = PlayerCamera.transform;
			playerCamTransform.localRotation = Quaternion.identity;
		}
		
		IEnumerator ProcessDeathAnimation()
		{
			_player.PlayerEquipmentController.SetEmptyHands();
			var camGo = PlayerCamera.transform;
            var camRotStart = camGo.localRotation;

            var tempRot = camGo.localRotation.eulerAngles;
            tempRot.x = -90;
            var camRotFinish = Quaternion.Euler(tempRot);

            float animTime = 0;
            // Lerp clamps its factor at 1, and the rotation is written after each yield, so the
            // last pass lands exactly on a pitch of -90. The tilt takes about one second of frame
            // time.
            while (animTime < 1.0f)
            {
            	animTime += Time.deltaTime;
            	yield return new WaitForEndOfFrame();	
            	camGo.localRotation = Quaternion.Lerp(camRotStart, camRotFinish, animTime);
            }

            yield return new WaitForSeconds(0.5f);
            _gameManager.DataManager.MainGameLogic.RespawnPlayerAfterDeath();
		}

		IEnumerator ProcessRespawnAnimation()
		{
			var camGo = PlayerCamera.transform;
			var camRotStart = camGo.localRotation;

			var tempRot = camGo.localRotation.eulerAngles;
            tempRot.x = 0;
            var camRotFinish = Quaternion.Euler(tempRot);

            float animTime = 0.0f;
            while (animTime < 1.0f)
            {
            	animTime += Time.deltaTime;
            	yield return new WaitForEndOfFrame();
            	camGo.localRotation = Quaternion.Lerp(camRotStart, camRotFinish, animTime);
            }

            yield return new WaitForSeconds(0.5f);
            _player.PlayerEquipmentController.EnableCurrentController();
		}
	}
}
