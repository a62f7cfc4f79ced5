/*
 * Bazooka hands map idle, attack, run, reload and show to Animator triggers of the same names. Any
 * other type has no trigger, and SetAnimation ignores it.
 */
using Controllers;
using Controllers.Characters.PlayerControllers.PlayerActions;
using Controllers.World.Base;
using Models.Items;
using UI.UiHelpScripts;
using UnityEngine;

namespace Models.PlayerItems.HandsControllers
{
    public class BazookaHandsController : BaseHandsController
    {
        protected override void InitAnimations()
        {
            base.InitAnimations();
            Animations[HandsAnimationType.Idle] = "Idle";
            Animations[HandsAnimationType.Attack] = "Attack";
            Animations[HandsAnimationType.Run] = "Run";
            Animations[HandsAnimationType.Reload] = "Reload";
            Animations[HandsAnimationType.Show] = "Show";
        }
    }
}
