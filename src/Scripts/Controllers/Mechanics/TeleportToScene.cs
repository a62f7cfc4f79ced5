using UnityEngine;

namespace Controllers.Mechanics
{
    /// <summary>
    /// Sends the player to another scene through this object (a bunker door): the scene named here is loaded in place of the current one.
    /// </summary>
    public class TeleportToScene : MonoBehaviour
    {
        public string SceneName;

        public void Teleport()
        {
            GameManager.Instance.DataManager.MainGameLogic.LoadNewScene(SceneName);
        }
    }
}
