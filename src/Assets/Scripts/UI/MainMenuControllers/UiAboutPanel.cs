/*
 * Menu panel whose back button returns to the main menu: it opens a new main menu panel, then
 * destroys itself.
 */
using System.Collections.Generic;
using UI.MainMenuUi.MainMenuOthers;
using UnityEngine;

public class UiAboutPanel : UiMenuPanel
{
    public UiMenuButton BackButton;

    void Start()
    {
        Init();
    }

    public override void Init(Dictionary<string, object> param = null)
    {
        base.Init(param);
        UIEventListener.Get(BackButton.gameObject).onClick = BackButtonClicked;
    }

    private void BackButtonClicked(GameObject go)
    {
        ShowPanel(MainMenuPrefabPath);
        Hide();
    }
}
