/*
 * Resets a benchmark panel to its starting look when it initializes. The minimum, maximum and
 * average FPS labels of both the static and the dynamic stage all read zero, and the dynamic stage
 * widget is hidden, while CurrentFps is left as it is.
 */
using UI.UiBaseControllers;
using UnityEngine;

namespace UI
{
    public class BenchmarkPanel : UiBaseDialogView
    {
        public UILabel CurrentFps;

        [Header("Static Stage")]
        public UILabel IdleMinFps;
        public UILabel IdleMaxFps;
        public UILabel IdleAverageFps;

        [Header("Dynamic Stage")]
        public UIWidget DynamicStageWidget;
        public UILabel DynamicMinFps;
        public UILabel DynamicMaxFps;
        public UILabel DynamicAverageFps;

        protected override void OnInitialize()
        {
            IdleMinFps.text = string.Format("MinFPS: {0}", 0);
            IdleMaxFps.text = string.Format("MaxFPS: {0}", 0);
            IdleAverageFps.text = string.Format("AverageFPS: {0}", 0);

            DynamicMinFps.text = string.Format("MinFPS: {0}", 0);
            DynamicMaxFps.text = string.Format("MaxFPS: {0}", 0);
            DynamicAverageFps.text = string.Format("AverageFPS: {0}", 0);

            // Alpha zero hides the dynamic stage block without deactivating its GameObject.
            DynamicStageWidget.alpha = 0;
        }
    }
}
