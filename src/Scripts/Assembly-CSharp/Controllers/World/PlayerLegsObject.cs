/*
 * Forwards water enter and leave calls from the leg colliders to the linked PlayerHeadObject,
 * which tracks the swimming state.
 */
using Controllers.World.Water;
using UnityEngine;

namespace Controllers.World
{
    public class PlayerLegsObject : MonoBehaviour, ISwimming
    {
        public PlayerHeadObject PlayerHead;

        public void OnInWaterState(Water.WaterVolumeController currentVolumeController)
        {
            PlayerHead.OnInWaterState(currentVolumeController);
        }

        public void OnLeftWaterState()
        {
            PlayerHead.OnLeftWaterState();
        }
    }
}
