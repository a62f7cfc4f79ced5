namespace Assets.resources.Prefabs.UI.Widgets.ChooseWidget
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A widget to choose one entry of a list (e.g. the power control unit a device is wired to):
    /// the previous and next buttons step through the entries, the label shows the chosen one
    /// and OnChoose tells the chosen entry.
    /// </summary>
    public class ChooseWidgetController : MonoBehaviour
    {
        public UILabel SelectedItemLabel;
        public GameObject PreviousButton;
        public GameObject NextButton;

        public Action<string> OnChoose;

        private readonly List<string> _items = new List<string>();
        private int _selectedIndex = -1;

        public string SelectedItem
        {
            get { return _selectedIndex >= 0 && _selectedIndex < _items.Count ? _items[_selectedIndex] : null; }
        }

        public void Initialize()
        {
            if (PreviousButton != null)
            {
                UIEventListener.Get(PreviousButton).onClick += PreviousButtonClicked;
            }

            if (NextButton != null)
            {
                UIEventListener.Get(NextButton).onClick += NextButtonClicked;
            }

            ShowSelectedItem();
        }

        public void SetItems(IEnumerable<string> items)
        {
            string selected = SelectedItem;

            _items.Clear();
            if (items != null)
            {
                _items.AddRange(items);
            }

            _selectedIndex = selected != null ? _items.IndexOf(selected) : -1;
            ShowSelectedItem();
        }

        /// <summary>
        /// Shows the entry that is already chosen (e.g. read from the device) without telling OnChoose.
        /// </summary>
        public void ChooseAlreadySelectedItem(string item)
        {
            _selectedIndex = _items.IndexOf(item);
            ShowSelectedItem();
        }

        private void PreviousButtonClicked(GameObject go)
        {
            Step(-1);
        }

        private void NextButtonClicked(GameObject go)
        {
            Step(1);
        }

        private void Step(int step)
        {
            if (_items.Count == 0)
            {
                return;
            }

            _selectedIndex = _selectedIndex < 0 ? 0 : (_selectedIndex + step + _items.Count) % _items.Count;
            ShowSelectedItem();

            if (OnChoose != null)
            {
                OnChoose(SelectedItem);
            }
        }

        private void ShowSelectedItem()
        {
            if (SelectedItemLabel != null)
            {
                SelectedItemLabel.text = SelectedItem ?? string.Empty;
            }
        }
    }
}
