using UnityEngine;

namespace Controllers.Mechanics
{
    /// <summary>
    /// Sends the player to another scene through this object (a bunker door): as the map's travel does, the game is saved
    /// and the player enters the scene's map place at its respawn position.
    /// </summary>
    public class TeleportToScene : MonoBehaviour
    {
        public string SceneName;

        public void Teleport()
        {
            var world = GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController;
            var place = world.GlobalMapPlaceManager.GetMapPlaceBySceneName(SceneName);
            GameManager.Instance.DataManager.MainGameLogic.SaveLoadManager.SaveGame();
            world.PlayerController.UpdateLocalPosition(place, place.PlaceData.RespawnPosition, world.PlayerController.LocalRotation);
            world.EnterToMapObject(place);
        }
    }
}
