/*
 * Dialog panel that shows a localized warning passed in through Init and hides itself when Back is
 * clicked.
 */
using UnityEngine;
using Assets.Scripts.UI.MainMenuControllers;
using System.Collections.Generic;

public class UiWarningDialogPanel: UiMenuPanel {

    public UiMenuButton BackButton;
    public UILabel WarningText;

    private void Start()
    {
        UIEventListener.Get(BackButton.gameObject).onClick = BackButtonClicked;
    }

    public override void Init(Dictionary<string, object> param = null)
    {
        base.Init(param);

        if(param != null && param.ContainsKey("text"))
        {
            // The "text" entry holds a localization key. Without it, the label keeps the text it
            // already has.
            WarningText.text = Localization.Get(param["text"] as string);
        }
    }

    private void BackButtonClicked(GameObject go)
    {
        Hide();
    }
} 
