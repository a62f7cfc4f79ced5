namespace UI.UiBaseControllers
{
    using UnityEngine;

    public class UiBasePanelView : UiBaseViewHideable
    {
        private void Update()
        {
            OnUpdate(Time.deltaTime);
        }

        /// <summary>
        /// Places the panel over the target widget and gives it the target's size.
        /// </summary>
        public void SetAnchorsToWidgetAndRescaleSize(Transform target)
        {
            var widget = Root.GetComponent<UIWidget>();
            var targetWidget = target.GetComponent<UIWidget>();
            Root.transform.position = target.position;
            if (widget != null && targetWidget != null)
            {
                widget.width = targetWidget.width;
                widget.height = targetWidget.height;
            }
        }
    }
}
