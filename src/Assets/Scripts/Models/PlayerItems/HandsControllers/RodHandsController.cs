/*
 * Hands for the fishing rod. Idle uses the "BaseIdle" trigger, attack plays "Pull" and the Custom
 * type plays "FishBite". It also exposes the line object of the rod.
 */
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.HandsControllers
{
    public class RodHandsController : BaseHandsController
    {
        /// <summary>
        /// Леска удочки
        /// </summary>
        public GameObject RodObject;

        protected override void InitAnimations()
        {
            base.InitAnimations();
            Animations[HandsAnimationType.Idle] = "BaseIdle";
            Animations[HandsAnimationType.Attack] = "Pull";
            Animations[HandsAnimationType.Show] = "Show";
            Animations[HandsAnimationType.Run] = "Run";
            Animations[HandsAnimationType.Custom] = "FishBite";
        }
    }
}
