/*
 * In-game pause menu that links each button to a game action: saving, opening the shop, the help
 * screen or the achievements UI, respawning, closing, or quitting to the main menu. Save and
 * Respawn hide the menu once they finish. The shop and help panels are created from prefabs loaded
 * from Resources and are initialized with the same GameManager. Exit tears down all UI and
 * persistent objects before loading the menu scene.
 */
using Assets.Scripts.CharacterControllers;
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.Menu
{
    public class UiIngameOptionsView : UIView
    {
        public GameObject CloseWindowButton;

        public GameObject SaveButton;
        public GameObject ShopButton;
        public GameObject HelpButton;
        public GameObject RespawnButton;
        public GameObject ExitButton;
        public GameObject AchievementsButton;

        public override void Init(GameManager gameManager)
        {
            base.Init(gameManager);
            // Set after base.Init so this view closes through Hide rather than by being destroyed.
            Hideable = true;

            // register handlers
            UIEventListener.Get(SaveButton).onClick += OnSaveClicked;
            UIEventListener.Get(ShopButton).onClick += OnShopClicked;
            UIEventListener.Get(HelpButton).onClick += OnHelpClicked;
            UIEventListener.Get(RespawnButton).onClick += OnRespawnClicked;
            UIEventListener.Get(ExitButton).onClick += OnExitClicked;
            UIEventListener.Get(CloseWindowButton).onClick += OnCloseClicked;
            UIEventListener.Get(AchievementsButton).onClick += OnAchievementsClicked;
        }

        private void OnSaveClicked(GameObject go)
        {
            GameManager.SaveProgress(false);
            GameManager.Player.MainHud.InfoLog.ShowText("Game saved");
            Hide();
        }

        private void OnShopClicked(GameObject go)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/IngameShopPanel");

            // The shop panel is added directly under the first UIRoot instead of going through
            // DisplayManager, and the menu stays open underneath it.
            GameObject child = NGUITools.AddChild(UIRoot.list[0].gameObject, prefab);
            UiIngameShopView view = child.GetComponent<UiIngameShopView>();

            view.Init(GameManager);
        }

        private void OnHelpClicked(GameObject go)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/HelperScreenPanel");
            // Init has to run after ShowView, because the helper screen's Init fills in its first
            // topic and locks player movement.
            UIView helpScreen = GameManager.DisplayManager.ShowView(prefab);
            helpScreen.Init(GameManager);
        }

        private void OnRespawnClicked(GameObject go)
        {
            GameManager.Player.Respawn();
            Hide();
        }

        private void OnExitClicked(GameObject go)
        {
            // Passing true also collects inactive views, such as this menu while it is hidden, so
            // none of them survive the scene change.
            UIView[] objects = UIRoot.list[0].GetComponentsInChildren<UIView>(true);
            foreach (UIView view in objects)
            {
                Destroy(view.gameObject);
            }
            if (GameManager.Player.MainHud != null)
            {
                Destroy(GameManager.Player.MainHud.gameObject);
            }
            
            // The object kept across scene loads is destroyed here so the main menu scene does not
            // end up with a second copy of it.
            DontDestroyObject dontDestroyObject = FindObjectOfType<DontDestroyObject>();
            Destroy(dontDestroyObject.gameObject);
            Application.LoadLevel("MainMenuScene");
        }

        public void OnAchievementsClicked(GameObject go)
        {
            GameManager.GooglePlayServicesController.Achievements.ShowUI();
        }

        private void OnCloseClicked(GameObject go)
        {
            Hide();
        }
    }
}
