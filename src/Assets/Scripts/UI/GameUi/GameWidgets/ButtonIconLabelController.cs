using Assets.Scripts.UI.GameUi.HUD;
using AssetsManagers;
using UI.GameUi.GameInventory;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.World.Technics.TransportCustomization;
using Models.Items.Storage;
using Models.Technics;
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
