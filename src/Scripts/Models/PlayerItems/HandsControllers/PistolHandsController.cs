/*
 * Pistol hands map idle and reload to triggers of the same names and attack to ShotSingle. Run and
 * show have no trigger, so SetAnimation ignores them.
 */
using Controllers;
using Controllers.World.Base;
using Models.Items;
using UI.UiHelpScripts;
using UnityEngine;

namespace Models.PlayerItems.HandsControllers
{
    public class PistolHandsController : BaseHandsController
    {
        protected override void InitAnimations()
        {
            base.InitAnimations();
            Animations[HandsAnimationType.Idle] = "Idle";
            Animations[HandsAnimationType.Attack] = "ShotSingle";
            Animations[HandsAnimationType.Reload] = "Reload";
        }
    }
}
