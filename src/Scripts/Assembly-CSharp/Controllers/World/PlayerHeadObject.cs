/*
 * Tracks whether the player is on ground, in water or under water, and switches the underwater
 * visuals to match. Leg colliders report entering or leaving water, and entering stores the top of
 * the water volume's box collider as the surface height. While the player is in water, Update
 * compares that surface height with the player's position every 0.2 s to detect going under,
 * coming back up or leaving the water. Volumes without level tracking call InWaterMode and
 * UnderWater directly instead. Every entry point does nothing until the player is initialized.
 */
using Controllers.Characters.PlayerControllers;
using Controllers.World.Water;
using BeautifyEffect;
using UnityEngine;

namespace Controllers.World
{
    public class PlayerHeadObject : MonoBehaviour
    {
        public PlayerViewController Player;
        public Beautify EnhanceImageEffect;
        public GameObject UnderWaterEffect;
        private PlayerSwimmingState _swimmingState;

        private float _currentWaterLevel;
        private float _updateTimer = 0;

        public void OnInWaterState(Water.WaterVolumeController waterVolumeController)
        {
            if (Player.Initialized)
            {
                Player.SetWaterVolume(waterVolumeController);
                BoxCollider collider = waterVolumeController.GetComponent<BoxCollider>();
                // Surface height is the top of the box bounds; for example, center 8 and extent 2
                // give 10.
                _currentWaterLevel = collider.bounds.center.y + collider.bounds.extents.y;
                // Entering always starts in the InWater state; Update decides on its next check
                // whether the player is under water.
                _swimmingState = PlayerSwimmingState.InWater;
            }
        }
        
        public void OnLeftWaterState()
        {
            if (Player.Initialized)
            {
                ApplyUnderWaterMode(false);
                Player.SetWaterVolume(null);
                _swimmingState = PlayerSwimmingState.OnGround;                
            }
        }

        /// <summary>
        /// Water volumes without level tracking report the body entering or leaving the water.
        /// </summary>
        public void InWaterMode(bool inWater)
        {
            if (Player.Initialized)
            {
                Player.PlayerMovementController.InWaterMode = inWater;
            }
        }

        /// <summary>
        /// Water volumes without level tracking report the head going under or above the surface.
        /// </summary>
        public void UnderWater(bool isUnderWater)
        {
            if (Player.Initialized)
            {
                ApplyUnderWaterMode(isUnderWater);
            }
        }

        /// <summary>
        /// The timer starts at zero, so the first check runs on the first frame after entering
        /// water.
        /// </summary>
        private void Update()
        {
            if (!Player.Initialized)
            {
                return;
            }
            if (_swimmingState != PlayerSwimmingState.OnGround)
            {
                _updateTimer -= Time.deltaTime;
                if (_updateTimer <= 0)
                {
                    _updateTimer = 0.2f;
                    // The position is the player's cached transform, not this head object. With a
                    // surface at 10: y 11.2 gives -1.2 and leaves the water, y 9 gives 1 and
                    // counts as under water, and y 9.5 gives 0.5 and stays in water.
                    float levelDelta = _currentWaterLevel - Player.CachedTransform.position.y;
                    if (levelDelta <= -1f)
                    {
                        OnLeftWaterState();
                        return;
                    }
                    SetUnderWaterState(levelDelta >= 0.7f);
                }
            }
        }
        
        private void SetUnderWaterState(bool isUnderWater)
        {
            // Effects are applied only on an actual state change, so repeated checks do not toggle
            // them again.
            var newState = (!isUnderWater) ? PlayerSwimmingState.InWater : PlayerSwimmingState.UnderWater;
            if (_swimmingState != newState)
            {
                _swimmingState = newState;
                ApplyUnderWaterMode(isUnderWater);
            }
        }

        private void ApplyUnderWaterMode(bool isUnderWater)
        {
            UnderWaterEffect.SetActive(isUnderWater);
            Player.SetUnderwaterMode(isUnderWater);
        }
        
        private enum PlayerSwimmingState
        {
            OnGround,
            InWater,
            UnderWater
        }
    }
}
