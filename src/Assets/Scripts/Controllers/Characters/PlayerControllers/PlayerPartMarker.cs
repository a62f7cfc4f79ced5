/*
 * Lets a scene object be tagged with the PlayerPart it stands for: a body part, a camera or an
 * attach point.
 */
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    public class PlayerPartMarker : MonoBehaviour
    {
        public PlayerPart PlayerPart;
    }

    public enum PlayerPart
    {
        Head,
        Chest,
        LeftHand,
        RightHand,
        LeftLeg,
        RightLeg,
        MainPlayerCamera,
        LongDistancePlayerCamera,
        HandsCamera,
        ObjectCarryPoint,
        InHandWorldItemPoint,
    }
}
