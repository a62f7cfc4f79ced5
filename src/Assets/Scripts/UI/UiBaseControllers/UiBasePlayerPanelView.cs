namespace Assets.Scripts.UI.UiBaseControllers
{
    using Assets.Scripts.Controllers.Characters.PlayerControllers;

    public class UiBasePlayerPanelView : UiBasePanelView
    {
        protected PlayerViewController Player;
    }
}
