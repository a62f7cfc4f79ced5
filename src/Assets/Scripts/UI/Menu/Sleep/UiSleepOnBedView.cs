/*
 * Confirmation window that either closes itself or saves progress and returns to the main menu
 * scene. Init must run first, because it stores the GameManager used by the save path and wires
 * both buttons through UIEventListener.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.UI;
using UnityEngine;

public class UiSleepOnBedView : UIView {
    public GameObject CloseWindowButton;

    public GameObject SaveAndExitButton;

    public override void Init(GameManager gameManager) {
        base.Init(gameManager);

        UIEventListener.Get(SaveAndExitButton).onClick += SaveAndExitButtonClicked;
        UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;
    }

    void SaveAndExitButtonClicked(GameObject go) {
        GameManager.SaveProgress(true);
        OnExitClicked();
    }

    private void OnExitClicked() {
        // Passing true includes inactive children, so views whose objects are deactivated are torn
        // down as well.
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

    private void CloseWindow(GameObject go) {
        Destroy(gameObject);
    }
}
