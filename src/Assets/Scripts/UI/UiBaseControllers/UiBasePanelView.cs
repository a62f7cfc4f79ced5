namespace Assets.Scripts.UI.UiBaseControllers
{
    public class UiBasePanelView : UiBaseViewHideable
    {
    }
}
