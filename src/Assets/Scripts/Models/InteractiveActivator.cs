/*
 * Lets a player press a button that activates the linked object, and tints the button's material
 * with the enabled or disabled color whenever the activator's state changes.
 */
using Controllers.Characters.PlayerControllers;
using Models.Interactive.Interfaces;
using UnityEngine;

namespace Models
{
    public class InteractiveActivator : BaseActivator, IBaseInteractive
    {
        public Renderer ButtonRenderer;
        public int MaterialIndex;

        public Color EnabledButtonColor = Color.green;
        public Color DisabledButtonColor = Color.red;
        
        public bool Use(PlayerViewController pvc = null)
        {
            // With no linked object the press still reports success.
            if (LinkedObject != null)
            {
                LinkedObject.Activate(this);
            }

            return true;
        }

        protected override void UpdateActivatorState(bool state)
        {
            base.UpdateActivatorState(state);
            if (ButtonRenderer != null)
            {
                // Renderer.materials gives this renderer its own material copies, so the tint
                // stays on this button; MaterialIndex must lie within that array.
                ButtonRenderer.materials[MaterialIndex].color = _activatorState ? EnabledButtonColor : DisabledButtonColor;
            }
        }
    }
}
