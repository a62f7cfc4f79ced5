/*
 * Handles empty hands: clearing the selected item at initialization, showing the simple HUD when
 * the controller is enabled, playing the attack hand animation on attack, and switching between
 * run and normal hand animations when the run mode changes.
 */
namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
    public class EmptyItemController : BaseItemController
    {
        protected override void OnControllerInitialize()
        {
            base.OnControllerInitialize();
            //Отдельно обнуляем итем при иницилизации, чтобы природила око неотрабатывало метод OnItemWasSelected
            SelectedItem = null;
        }

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView
                .SetScreenMode("HUD_Simple");
        }

        public override void AttackStarted()
        {
            base.AttackStarted();
            HandsController.SetAnimation(HandsAnimationType.Attack);
        }

        public override void OnRunModeChanged(bool runMode)
        {
            // The check keeps a run-mode change from replacing an attack animation that was the
            // last one set.
            if (HandsController.LastAnimationType != HandsAnimationType.Attack)
                HandsController.SetAnimation(runMode ? HandsAnimationType.Run : HandsAnimationType.Normal);
        }
    }
}
