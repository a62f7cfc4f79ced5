using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// Маркер, устанавливаемый на части тела игрока
    /// </summary>
    public class PlayerPartMarker : MonoBehaviour
    {
        /// <summary>
        /// Часть тела игрока
        /// </summary>
        public PlayerPart PlayerPart;
    }
}
