/*
 * Game-over window whose one button clears the game's submanagers, destroys the active UI views
 * and the player's HUD, and then reloads the SmallIsland scene.
 */
using Assets.Scripts.CharacterControllers;
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.Menu
{
    public class UiDeadView : UIView
    {
        public GameObject LoadLastSaveButton;

        public override void Init(GameManager gameManager)
        {
            base.Init(gameManager);

            // register handlers
            UIEventListener.Get(LoadLastSaveButton).onClick += OnLoadClicked;
        }

        private void OnLoadClicked(GameObject go)
        {
            GameManager.ClearAllSubmanagers();

            // Only active views are collected here because includeInactive is not passed, and this
            // window is itself among the views destroyed.
            UIView[] objects = UIRoot.list[0].GetComponentsInChildren<UIView>();
            foreach (UIView view in objects)
            {
                Destroy(view.gameObject);
            }
            if (GameManager.Player.MainHud != null)
            {
                Destroy(GameManager.Player.MainHud.gameObject);
            }

            Application.LoadLevel("SmallIsland");

            CloseWindow(null);
        }
        
        private void CloseWindow(GameObject go)
        {
            Destroy(gameObject);
        }

    }
}
