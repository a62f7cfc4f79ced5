/*
 * Picks one looping ambient track for the player's surroundings and crossfades between tracks.
 * After Initialize, the owner calls ManualUpdate each frame. It re-checks the zone every five
 * seconds, and at once when the player is under water or has just left it. CheckPlayerPlace tries,
 * in order, the underwater flag, four downward raycasts for water (beach), and the day/night value
 * (night or day forest). ChangeAmbientSoundState keeps the current zone in _zone and stops the old
 * track before starting the new one.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Controllers.World.Wheather
{
    public class WorldAmbientSoundsManager : MonoBehaviour
    {
        private GameManager _gameManager;
        private WorldEnvironmentController _worldEnvironmentController;
        private PlayerViewController _player;
        private SoundManager _soundManager;

        private bool _initialized;

        /// <summary>
        /// Starts at 0, so the first ManualUpdate with a positive deltaTime makes it negative and
        /// runs a zone check right away.
        /// </summary>
        private float _refreshTimer;

        /// <summary>
        /// Serves as both the horizontal offset of each ray origin and the ray length. Rays start
        /// 10 units above the player and reach 40 down, so they find water up to 30 units below the
        /// player.
        /// </summary>
        private const float _raycastOffset = 40f;

        private PlayerSoundZone _zone;

        public void Initialize()
        {
            _gameManager = GameManager.Instance;
            _worldEnvironmentController = _gameManager.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController;
            _player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            _soundManager = _gameManager.SoundManager;
            // None has no track, so the first change only starts a sound and stops nothing.
            _zone = PlayerSoundZone.None;
            _initialized = true;
        }

        public void ManualUpdate(float deltaTime)
        {
            if (!_initialized || _player == null)
                return;

            _refreshTimer -= deltaTime;
            if (_refreshTimer < 0f)
            {
                _refreshTimer = 5f;
                CheckPlayerPlace();
            }

            // This is checked every frame, not on the timer, so diving switches sound at once.
            // Repeated calls cost little because ChangeAmbientSoundState returns early when the
            // zone is unchanged.
            if (_player.GlobalPlayer.PlayerStatsController.IsUnderWater)
                ChangeAmbientSoundState(PlayerSoundZone.UnderWater);
            else
            {
                // On surfacing this re-checks at once instead of waiting up to five seconds.
                // CheckPlayerPlace then always picks Beach, NightForest or Forest, so this branch
                // runs only once.
                if (_zone == PlayerSoundZone.UnderWater)
                    CheckPlayerPlace();
            }
        }

        private void CheckPlayerPlace()
        {
            var playerPosition = _player.CachedTransform.position;
            if (_player.GlobalPlayer.PlayerStatsController.IsUnderWater)
            {
                ChangeAmbientSoundState(PlayerSoundZone.UnderWater);
                return;
            }

            // The four corners are tried in turn and the first one that finds water ends the
            // check; CheckWater has already switched to Beach.
            if (CheckWater(new Vector3(playerPosition.x + _raycastOffset, playerPosition.y + 10f, playerPosition.z + _raycastOffset)))
                return;
            if (CheckWater(new Vector3(playerPosition.x - _raycastOffset, playerPosition.y + 10f, playerPosition.z + _raycastOffset)))
                return;
            if (CheckWater(new Vector3(playerPosition.x + _raycastOffset, playerPosition.y + 10f, playerPosition.z - _raycastOffset)))
                return;
            if (CheckWater(new Vector3(playerPosition.x - _raycastOffset, playerPosition.y + 10f, playerPosition.z - _raycastOffset)))
                return;

            var time = _worldEnvironmentController.GameTimeController.GetDayNightCycleSmoothPercent();
            // The value is treated as a fraction of the cycle. 0.95 or 0.05 gives NightForest,
            // while 0.5 gives Forest.
            if (time > 0.9f || time < 0.1f)
                ChangeAmbientSoundState(PlayerSoundZone.NightForest);
            else
                ChangeAmbientSoundState(PlayerSoundZone.Forest);
        }

        private bool CheckWater(Vector3 rayOriginPoint)
        {
            var waterCheckingRay = new Ray(rayOriginPoint, Vector3.down);
            var hit = new RaycastHit();

            // Only the nearest collider within the range counts, so anything above the water at
            // that corner hides it.
            if (Physics.Raycast(waterCheckingRay, out hit, _raycastOffset))
            {
                if (hit.collider.gameObject.GetComponent<WaterVolumeController>() != null)
                {
                    ChangeAmbientSoundState(PlayerSoundZone.Beach);
                    return true;
                }
            }

            return false;
        }

        private void ChangeAmbientSoundState(PlayerSoundZone zone)
        {
            if (zone == _zone)
                return;

            // Stop fade for the old track. It is zero when entering water so the surface sounds
            // cut out at once.
            float timer = 10;
            if (zone == PlayerSoundZone.UnderWater)
                timer = 0;

            if (_zone == PlayerSoundZone.Beach)
                _soundManager.StopAtmosphere("sea_shore_sounds", timer);

            if (_zone == PlayerSoundZone.Forest)
                _soundManager.StopAtmosphere("birds_sounds", timer);

            if (_zone == PlayerSoundZone.NightForest)
                _soundManager.StopAtmosphere("night_nature_sounds", timer);

            // Read before _zone is overwritten below: leaving water (old zone UnderWater) starts
            // the new track with no fade-in. Moving the assignment above this would always fade.
            float fadeTime = 10;
            if (_zone == PlayerSoundZone.UnderWater)
                fadeTime = 0;

            // UnderWater has no track of its own, so entering it only stops the previous sound.
            _zone = zone;
            if (_zone == PlayerSoundZone.Beach)
                _soundManager.PlayAtmoshere("sea_shore_sounds", fadeTime, 1, true);

            if (_zone == PlayerSoundZone.Forest)
                _soundManager.PlayAtmoshere("birds_sounds", fadeTime, 1, true);

            if (_zone == PlayerSoundZone.NightForest)
                _soundManager.PlayAtmoshere("night_nature_sounds", fadeTime, 1, true);
        }

        private void OnDestroy()
        {
            // All three tracks are stopped with no fade, whatever the current zone is.
            _soundManager.StopAtmosphere("sea_shore_sounds", 0);
            _soundManager.StopAtmosphere("birds_sounds", 0);
            _soundManager.StopAtmosphere("night_nature_sounds", 0);
        }
    }
}
