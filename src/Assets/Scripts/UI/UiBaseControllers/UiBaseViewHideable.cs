namespace UI.UiBaseControllers
{
    /// <summary>
    /// A view that can be hidden and shown again without closing it.
    /// </summary>
    public class UiBaseViewHideable : UiBaseView
    {
        protected override void OnOpen()
        {
            if (IsShowing)
            {
                Show();
            }
        }

        public void Show()
        {
            Root.SetActive(true);
            OnShow();
        }

        public void Hide()
        {
            Root.SetActive(false);
            OnHide();
        }

        public bool IsShowing
        {
            get { return Root.activeSelf; }
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }
    }
}
