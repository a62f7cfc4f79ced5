/*
 * Displays the engine of the boat given to SetBoatController. On each update it writes the engine
 * level as "level/max" text and as a fill, and the engine condition as a fill and a percentage.
 * Until a boat is set, the labels and sprites are left untouched.
 */
using Assets.Scripts.Controllers.World.Boats;
using Assets.Scripts.UI.GameUi.HUD;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.TransportUiScripts
{
    public class BoatEngineWidget : UiBaseWidget {

        public UILabel EngineLevelLabel;
        public UISprite EngineLevelFilledSprite;
        public UILabel EngineConditionLabel;
        public UISprite EngineConditionFilledSprite;

        private BoatController _boatController;

        public void SetBoatController(BoatController boatController) {
            _boatController = boatController;
        }

        protected override void OnUpdate(float timeDelta) {
            if(_boatController == null) return;
            EngineLevelLabel.text = _boatController.BoatEngine.EngineLevel + "/" + _boatController.BoatEngine.MaxEngineLevel;
            EngineLevelFilledSprite.fillAmount = _boatController.BoatEngine.EngineLevel / _boatController.BoatEngine.MaxEngineLevel;
            EngineConditionFilledSprite.fillAmount = _boatController.BoatEngine.EngineCondition;
            // Condition drives the fill directly, so a condition of 0.75 fills three quarters of
            // the sprite and the label reads 75.
            EngineConditionLabel.text = (_boatController.BoatEngine.EngineCondition*100f).ToString();
        }

    }
}
