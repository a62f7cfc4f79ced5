/*
 * Toggles a vehicle's headlight by flipping the active state of its Light object and of a separate
 * visual GameObject.
 */
using Controllers.Characters.PlayerControllers;
using Models;
using Models.Interactive.Interfaces;
using Models.SaveModels.NewSaveSystem;
using UI.GameUi.GameInventory;
using UnityEngine;

namespace Controllers.World.Technics.TransportCustomization
{
    public class HeadlightsController : MonoBehaviour
    {
        public Light Headlight;
        public GameObject HeadlightGo;
        
        public void SwitchHeadlight()
        {
            // Each object is flipped on its own, so they stay in step only if both start in the
            // same state; IsActiveState reads HeadlightGo alone.
            Headlight.gameObject.SetActive(!Headlight.gameObject.activeSelf);
            HeadlightGo.gameObject.SetActive(!HeadlightGo.gameObject.activeSelf);
        }

        public bool IsActiveState()
        {
            return HeadlightGo.activeSelf;
        }
    }
}
