/*
 * Hands for rifles, mapping idle, attack, reload, run and aim to triggers. There is no show
 * trigger, so a Show request is ignored.
 */
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.HandsControllers
{
    public class RifleHandsController : BaseHandsController
    {
        protected override void InitAnimations()
        {
            base.InitAnimations();
            Animations[HandsAnimationType.Idle] = "Idle";
            Animations[HandsAnimationType.Attack] = "Attack";
            Animations[HandsAnimationType.Reload] = "Reload";
            Animations[HandsAnimationType.Run] = "Run";
            Animations[HandsAnimationType.Aim] = "Aim";
        }
    }
}
