/*
 * Places and rotates a map marker so it follows the player's yaw and horizontal world position,
 * scaled into the half-extents of the parent's box collider.
 */
using UnityEngine;

namespace Controllers.Map
{
	public class PlayerArrowController : MonoBehaviour
	{
		private bool _initialized;

		private int _textureSizeXhalf;
		private int _textureSizeYhalf;

		private Transform _playerTransform;
		private GameManager _gameManager;

		 Vector2 _playerOnMapPoint;
		
		public void Init(GameManager gameManager)
		{
			_gameManager = gameManager;
			var bounds = GetComponentInParent<BoxCollider>().bounds;

			_textureSizeXhalf = Mathf.RoundToInt(bounds.size.x*0.5f);
			_textureSizeYhalf = Mathf.RoundToInt(bounds.size.z*0.5f);

			_playerTransform = gameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform;
			transform.localEulerAngles = new Vector3(0, gameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform.rotation.eulerAngles.y, 0);
			_initialized = true;
		}

		void Update ()
		{
			// Update does nothing until Init has cached the player transform and the half sizes.
			if(!_initialized)
				return;

			transform.localEulerAngles = new Vector3(0, _playerTransform.rotation.eulerAngles.y, 0);
			// Each world coordinate is divided by 3826 and multiplied by the half size. For
			// example, x = 1913 with a half size of 50 gives 25.
			_playerOnMapPoint = new Vector2(_playerTransform.position.x / 3826f * _textureSizeXhalf,
				_playerTransform.position.z / 3826f * _textureSizeYhalf);

			transform.localPosition = new Vector3(_playerOnMapPoint.x, 0.05f, _playerOnMapPoint.y);
		}
	}
}
