using UnityEngine;

namespace Controllers.Characters.Behaviours
{
    /// <summary>
    /// A flying drone of the world: it is out in the sky while its in-game event (DroneFlyingInGameEvent) lasts.
    /// </summary>
    public class HelicopterAi : MonoBehaviour
    {
        public void StartFlying()
        {
            gameObject.SetActive(true);
        }

        public void StopFlying()
        {
            gameObject.SetActive(false);
        }
    }
}
