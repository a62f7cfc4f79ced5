/*
 * Holds the craft category string set in the inspector for one category button and recolors the
 * button's background sprite to show whether it is selected.
 */
using UnityEngine;

namespace UI.GameUi.Craft
{
    public class CraftCategoryButtonView : MonoBehaviour
    {
        [SerializeField] private string _category;
        [SerializeField] private UISprite _background;

        public string GetAssignedCraftCategory()
        {
            return _category;
        }

        public void SetSelection(Color selectionColor)
        {
            _background.color = selectionColor;
        }
    }
}
