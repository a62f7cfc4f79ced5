namespace UI.UiHelpScripts.Tooltips
{
    using UI.UiBaseControllers;
    using UnityEngine;

    /// <summary>
    /// A tooltip opened by the screen view over a data model.
    /// </summary>
    public class UIbaseTooltip : UiBaseView
    {
        /// <summary>
        /// The kind of tooltip this view shows (the screen view reuses it for the same kind).
        /// </summary>
        public UiTooltipType TooltipType { get; protected set; }

        /// <summary>
        /// The model the tooltip is about.
        /// </summary>
        public object DataContext { get; protected set; }

        public virtual void SetDataContext(UiTooltipType tooltipType, object dataModel)
        {
            TooltipType = tooltipType;
            DataContext = dataModel;
        }

        /// <summary>
        /// Places the tooltip at the position of the view it belongs to.
        /// </summary>
        public virtual void Reposition(Vector3 parentPosition)
        {
            transform.position = parentPosition;
        }

        public void Enable()
        {
            Root.SetActive(true);
        }

        public void Disable(bool animated = false)
        {
            Root.SetActive(false);
        }
    }
}
