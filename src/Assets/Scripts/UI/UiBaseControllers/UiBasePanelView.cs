namespace UI.UiBaseControllers
{
    public class UiBasePanelView : UiBaseViewHideable
    {
    }
}
