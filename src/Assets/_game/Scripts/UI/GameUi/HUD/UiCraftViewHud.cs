/*
 * Holds the craft progress widget and a workbench marker, and initializing this view initializes
 * the progress widget.
 */
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiCraftViewHud : UiBaseWidget
    {
        public Craft.CraftProgressWidget CraftProgressWidget;
        public GameObject WorkbenchMarker; 

        protected override void OnInitialize()
        {
            CraftProgressWidget.Initialize();
        }
    }
}
