/*
 * A panel view that adds no behaviour to UiBasePanelView.
 */
namespace UI.MainMenuUi
{
    using Controllers;
    using Models.StaticData;
    using UI.UiBaseControllers;
    using UnityEngine;

    public class UiLoadingScreenPanel : UiBasePanelView
    {
    }
}
