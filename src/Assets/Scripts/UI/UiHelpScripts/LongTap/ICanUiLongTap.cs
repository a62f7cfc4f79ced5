namespace UI.UiHelpScripts.LongTap
{
    using UnityEngine;

    /// <summary>
    /// A view that reacts to a long tap on its object (told by UILongTap on the same object).
    /// </summary>
    public interface ICanUiLongTap
    {
        void OnLongTapStart(float longTapDuration);

        void OnLongTapCanceled();

        void OnLongTap(GameObject go);
    }
}
