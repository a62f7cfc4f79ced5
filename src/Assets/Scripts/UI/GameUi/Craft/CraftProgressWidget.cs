/*
 * Shows one shared progress bar and animation for the craft the player's craft controller is
 * running, polling it every frame. _enabled records whether the widget is showing, so Enable with
 * Play and Stop with Disable each run once per transition rather than every frame. While a craft
 * exists, the fill follows its total progress.
 */
using Controllers.Characters.PlayerControllers;
using UI.GameUi.HUD;
using UnityEngine;

namespace UI.GameUi.Craft
{
    /// <summary>
    /// Прогресс бар крафта - един для всех.
    /// </summary>
    public class CraftProgressWidget : UiBaseWidget
    {
        public UISprite FillSprite;
        public Animation CraftAnimation;

        private PlayerCraftController _craftController;

        /// <summary>
        /// Reset to false on init to match the Disable call there.
        /// </summary>
        private bool _enabled;

        protected override void OnInitialize()
        {
            _enabled = false;
            _craftController = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.CraftController;
            Disable( false );
        }

        void Update()
        {
            if ( GameManager != null )
            {
                var currentCraft = _craftController.CurrentCraft;
                if ( currentCraft != null )
                {
                    if ( !_enabled )
                    {
                        Enable( );
                        CraftAnimation.Play( );
                        _enabled = true;
                    }
                    // Set every frame while a craft exists, so the bar follows GetTotalProgress
                    // continuously.
                    FillSprite.fillAmount = currentCraft.GetTotalProgress();
                }
                else
                {
                    if ( _enabled )
                    {
                        CraftAnimation.Stop();
                        Disable( false );
                        _enabled = false;
                    }
                }
            }
        }        
    }
}
