/*
 * Builds a row of page buttons for a UiSlideScreenView and keeps one of them highlighted.
 * Initialize adds one button per page, and each button's index in _buttonsList is its page index.
 * Clicking a button highlights it and tells the screen view to select that page, while
 * SetActiveButton highlights by index without selecting a page.
 */
using System.Collections.Generic;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.Menu
{
    public class UiPageSelector : MonoBehaviour
    {
        public UIGrid PageButtonsGrid;
        public GameObject ButtonPrefab;

        private UiSlideScreenView _screenView;

        private bool _initialized;

        private List<ButtonController> _buttonsList = new List<ButtonController>();

        public void Initialize(UiSlideScreenView screenView)
        {
            _screenView = screenView;

            var pagesCount = screenView.GetPagesCount();

            for (var i = 0; i < pagesCount; i++)
            {
                GameObject button = NGUITools.AddChild(PageButtonsGrid.gameObject, ButtonPrefab);
                UIEventListener.Get(button).onClick += OnPageButtonClicked;
                _buttonsList.Add(button.GetComponent<ButtonController>());
            }

            _initialized = true;
        }

        public void SetActiveButton(int buttonIndex)
        {
            // Ignored before Initialize; after it, the index must be below the page count.
            if (_initialized)
            {
                SetActiveButtonsAndResetOthers(_buttonsList[buttonIndex]);
            }
        }

        private void OnPageButtonClicked(GameObject go)
        {
            ButtonController buttonController = go.GetComponent<ButtonController>();

            SetActiveButtonsAndResetOthers(buttonController);

            var buttonIndex = _buttonsList.IndexOf(buttonController);

            _screenView.SelectPage(buttonIndex);
        }

        private void SetActiveButtonsAndResetOthers(ButtonController buttonController)
        {
            // The highlight is the icon sprite: all icons are turned off first, then only the
            // chosen one is enabled.
            foreach (ButtonController button in _buttonsList)
            {
                button.IconSprite.enabled = false;
            }

            buttonController.IconSprite.enabled = true;
        }
    }
}
