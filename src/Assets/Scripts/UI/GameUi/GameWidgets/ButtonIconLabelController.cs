/*
 * Plain holder for a button's icon sprite and label, which widgets such as
 * UiActionsWithItemsWidget set directly.
 */
using UI.GameUi.GameInventory;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.World.Technics.TransportCustomization;
using UI.GameUi.HUD;
using UnityEngine;

namespace UI.GameUi.GameWidgets
{
    public class ButtonIconLabelController : MonoBehaviour
    {
        public UISprite Icon;
        public UILabel Label;
    }
}
