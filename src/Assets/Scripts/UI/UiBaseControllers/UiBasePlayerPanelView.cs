/*
 * Panel base that adds a PlayerViewController reference for derived panels.
 */
namespace UI.UiBaseControllers
{
    using Controllers.Characters.PlayerControllers;

    public class UiBasePlayerPanelView : UiBasePanelView
    {
        protected PlayerViewController Player;
    }
}
