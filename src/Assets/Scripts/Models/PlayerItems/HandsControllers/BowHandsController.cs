/*
 * Hands for the bow. Adds idle, shot, show and run triggers and exposes the arrow model, which the
 * bow item controller hides briefly after each shot.
 */
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.HandsControllers
{
    public class BowHandsController : BaseHandsController
    {
        /// <summary>
        /// Стрела
        /// </summary>
        public GameObject ArrowObject;

        protected override void InitAnimations()
        {
            base.InitAnimations();
            Animations[HandsAnimationType.Idle] = "Idle";
            Animations[HandsAnimationType.Attack] = "Shot";
            Animations[HandsAnimationType.Show] = "Show";
            Animations[HandsAnimationType.Run] = "Run";
        }
    }
}
