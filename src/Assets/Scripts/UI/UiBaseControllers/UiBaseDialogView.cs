/*
 * Base class for dialogs. It forwards each frame's delta time to OnUpdate, and when ShowParams
 * holds a depth entry it shifts the dialog's NGUI depth by that integer.
 */
namespace UI.UiBaseControllers
{
    public class UiBaseDialogView : UiBaseView
    {
        private void Update()
        {
            OnUpdate(UnityEngine.Time.deltaTime);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            if (ShowParams != null && ShowParams.ContainsKey("depth"))
            {
                var depth = (int) ShowParams["depth"];
                NGUITools.AdjustDepth(gameObject, depth);
            }
        }
    }
}
