/*
 * Fills the craft details labels: the total craft time for the chosen amount, and whether a
 * workbench is needed, colored as a warning when it is needed and missing.
 */
using Controllers.Characters.PlayerControllers;
using Models.StaticData;
using UI.GameUi.HUD;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.Craft
{
    public class CraftDetailsInfoWidget : UiBaseWidget
    {
        [SerializeField] private UILabel _craftTimeLabel;
        [SerializeField] private UILabel _weedWorkbenchLabel;

        public void UpdateView(CraftableItem craftableItem, float speedCoeff, bool hasWorkbench)
        {
            // Time grows with the amount and is divided by the speed factor, so a craft time of 30
            // with amount 4 and speedCoeff 2 gives 60.
            string result = GameHelper.GetLocalizedTimeSpan(craftableItem.Item.CraftProperties.CraftTime * craftableItem.Amount / speedCoeff);
            _craftTimeLabel.text = result;

            bool needWorkbench = craftableItem.Item.CraftProperties.NeedWorkbench;

            _weedWorkbenchLabel.text = Localization.Get(needWorkbench ? "ui-yes" : "ui-no");
            _weedWorkbenchLabel.color = GameColorSchemesData.GetColor(needWorkbench && !hasWorkbench ? "craft_no_workbench_color" : "craft_has_workbench_color");
        }
    }
}
