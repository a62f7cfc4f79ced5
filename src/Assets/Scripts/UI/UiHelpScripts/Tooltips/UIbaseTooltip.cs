namespace UI.UiHelpScripts.Tooltips
{
    using UI.UiBaseControllers;

    /// <summary>
    /// A tooltip opened by the screen view over a data model.
    /// </summary>
    public class UIbaseTooltip : UiBaseView
    {
    }
}
