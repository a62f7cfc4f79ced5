/*
 * When a collider carrying a PlayerLegsObject enters this trigger, it calls MapButtonClicked on
 * the level player's input binder; any other collider is ignored.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Controllers.World
{
    public class MapBoundsTrigger : MonoBehaviour
    {
        public MapBoundsTrigger() { }
        private void OnTriggerEnter(Collider other)
        {
            PlayerLegsObject player = other.GetComponent<PlayerLegsObject>();
            if (player != null)
            {
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder.MapButtonClicked();
            }
        }
    }
}
