/*
 * Loading screen panel that adds nothing to the behaviour of the base panel view.
 */
using Assets.Scripts.UI.UiBaseControllers;

namespace Assets.Scripts.UI.MainMenuUi
{
    public class UiLoadingScreenPanel : UiBasePanelView {
    }
}
