/*
 * Sleep window offering save-and-exit and an in-game shop; it closes itself once the player's
 * Energy rises above 2. Init must run before the first frame, because Update reads GameManager
 * every frame. The exit path saves with false and logs a note on the HUD. It then destroys all
 * views, the main HUD and any DontDestroyObject, and loads the main menu scene.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Menu;
using Soomla;
using Soomla.Store;
using UnityEngine;

public class UiSleepView : UIView {

    public GameObject CloseWindowButton;

    public GameObject SaveAndExitButton;

    public GameObject OpenShopButton;

    public override void Init(GameManager gameManager) {
        base.Init(gameManager);

        UIEventListener.Get(SaveAndExitButton).onClick += SaveAndExitButtonClicked;
        UIEventListener.Get(OpenShopButton).onClick += OpenShopButtonClicked;
    }

    void SaveAndExitButtonClicked(GameObject go) {
        GameManager.SaveProgress(false);
        GameManager.Player.MainHud.InfoLog.ShowText("Game saved");
        OnExitClicked();
    }

    void OpenShopButtonClicked(GameObject go) {
        var panel = Resources.Load<GameObject>("Prefabs/UI/IngameShopPanel");
        // The shop panel is parented under the first UIRoot and initialised with this view's
        // GameManager.
        var panelObj = NGUITools.AddChild(UIRoot.list[0].gameObject, panel);
        panelObj.GetComponent<UiIngameShopView>().Init(GameManager);
    }

    private void OnExitClicked() {
        var scenes = UIRoot.list[0].GetComponentsInChildren<UIView>(true);
        foreach (var scene in scenes) {
            Destroy(scene.gameObject);
        }

        if (GameManager.Player.MainHud != null) {
            Destroy(GameManager.Player.MainHud.gameObject);
        }
        var control = FindObjectOfType<DontDestroyObject>();
        if (control != null) {
            Destroy(control.gameObject);
        }
        Application.LoadLevel("MainMenuScene");
        CloseWindow(null);
    }

    void Update() {
        // The comparison is strict, so an Energy of exactly 2 keeps the window open while 2.1
        // closes it.
        if (GameManager.Player.Energy > 2f) {
            CloseWindow(null);
        }
    }

    private void CloseWindow(GameObject go) {
        Destroy(gameObject);
    }
}
