using System.Collections.Generic;
using Controllers;
using UI.Menu;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// A screen of slots (a shop category) shown page by page, SlotsOnPage slots on each page, in SlotsGrid;
    /// its PageSelector has one button per page and switches between them.
    /// </summary>
    public class UiSlideScreenView : MonoBehaviour
    {
        public int SlotsOnPage = 6;
        public UIGrid SlotsGrid;
        public UiPageSelector PageSelector;

        private readonly List<GameObject> _slots = new List<GameObject>();
        private int _currentPage;

        public void Initialize(GameManager gameManager)
        {
            _slots.Clear();
            _currentPage = 0;
        }

        public void AddSlot(GameObject slot)
        {
            slot.transform.SetParent(SlotsGrid.transform, false);
            _slots.Add(slot);
            slot.SetActive((_slots.Count - 1) / SlotsOnPage == _currentPage);
            SlotsGrid.repositionNow = true;
        }

        public void InitPageSelector()
        {
            PageSelector.Initialize(this);
            SelectPage(0);
        }

        public int GetPagesCount()
        {
            return (_slots.Count + SlotsOnPage - 1) / SlotsOnPage;
        }

        public void SelectPage(int pageIndex)
        {
            _currentPage = pageIndex;
            for (int i = 0; i < _slots.Count; i++)
            {
                _slots[i].SetActive(i / SlotsOnPage == pageIndex);
            }

            SlotsGrid.Reposition();
            PageSelector.SetActiveButton(pageIndex);
        }
    }
}
