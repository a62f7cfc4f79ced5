/*
 * HUD part for crafting: it initializes its craft progress widget together with itself and exposes
 * a workbench marker that PlayerUiController toggles.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Craft;
    using UnityEngine;
    using UiBaseControllers;

    public class UiCraftViewHud :UiBaseWidget
    {
        public CraftProgressWidget CraftProgressWidget;

        public GameObject WorkbenchMarker;

        #region Overrides

        protected override void OnInitialize()
        {
            CraftProgressWidget.Initialize();
        }

        #endregion
    }
}
