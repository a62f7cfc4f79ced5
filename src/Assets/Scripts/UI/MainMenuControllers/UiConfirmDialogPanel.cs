/*
 * Warning dialog with an extra Yes button. Pressing it runs OnConfirm when a handler is attached,
 * then destroys the dialog object.
 */
using Assets.Scripts.UI.MainMenuControllers;
using UnityEngine;

public class UiConfirmDialogPanel : UiWarningDialogPanel
{
    public UiMenuButton YesButton;
    public UILabel TitleLabel;
    /// <summary>
    /// Callers attach with +=; UiMainMenuPanel attaches StartNewGame here.
    /// </summary>
    public System.Action OnConfirm;

    public override void Init(System.Collections.Generic.Dictionary<string, object> param = null)
    {
        base.Init(param);
        UIEventListener.Get(YesButton.gameObject).onClick = YesButtonClicked;
    }

    private void YesButtonClicked(GameObject go)
    {
        if (OnConfirm != null)
        {
            OnConfirm();
        }
        Destroy(gameObject);
    }
}
