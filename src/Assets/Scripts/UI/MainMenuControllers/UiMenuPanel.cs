/*
 * Base for main menu panels: holds the Resources paths of the menu prefabs. ShowPanel opens a
 * panel by loading its prefab and adding it under the first UIRoot. Navigation pairs ShowPanel for
 * the next panel with Hide, which destroys the current one.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiMenuPanel : MonoBehaviour
{
    public static string MainMenuPrefabPath = "Prefabs/UI/MainMenu/MainMenuPanel";
    public static string OptionsPanelPrefabPath = "Prefabs/UI/MainMenu/OptionsPanel";
    public static string LoadingScreenPrefabPath = "Prefabs/UI/MainMenu/LoadingScreen";
    public static string EarnMoneyPanelPrefabPath = "Prefabs/UI/MainMenu/EarnMoneyPanel";
    public static string AboutPanelPrefabPath = "Prefabs/UI/MainMenu/AboutPanel";
    public static string WarningDialogPanelPrefabPath = "Prefabs/UI/MainMenu/WarningDialogPanel";
    public static string ConfirmDialogPanelPrefabPath = "Prefabs/UI/MainMenu/ConfirmDialogPanel";
    public static string SettingsScrollBarPrefabPath = "Prefabs/UI/MainMenu/SettingsScrollBar";

    /// <summary>
    /// Returns the UiMenuPanel component of the new instance, or null if the prefab has none; Init
    /// is not called here.
    /// </summary>
    public static UiMenuPanel ShowPanel(string panelPath)
    {
        GameObject panelPrefab = Resources.Load<GameObject>(panelPath);
        var panelObject = NGUITools.AddChild(UIRoot.list[0].gameObject, panelPrefab);
        var panelController = panelObject.GetComponent<UiMenuPanel>();

        return panelController;
    }

    /// <summary>
    /// Empty by default; subclasses register their button handlers here.
    /// </summary>
    public virtual void Init(Dictionary<string, object> param = null)
    {
    }

    public virtual void Hide()
    {
        Destroy(gameObject);
    }
}
