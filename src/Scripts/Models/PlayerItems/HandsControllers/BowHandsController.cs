/*
 * Bow hands map attack to the Shot trigger, plus idle, show and run. They also expose the arrow
 * object that BowItemController hides briefly after each shot.
 */
using UnityEngine;

namespace Models.PlayerItems.HandsControllers
{
    public class BowHandsController : BaseHandsController
    {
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
