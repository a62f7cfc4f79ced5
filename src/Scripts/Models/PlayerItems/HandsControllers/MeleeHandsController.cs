/*
 * Melee hands map idle, attack and run to triggers of the same names. Other animation types have
 * no trigger, so SetAnimation skips them.
 */
using Controllers;
using Controllers.World.Base;
using Models.Items;
using Models.PlayerItems.ItemControllers;
using UnityEngine;

namespace Models.PlayerItems.HandsControllers
{
    public class MeleeHandsController : BaseHandsController
    {
        protected override void InitAnimations()
        {
            base.InitAnimations();
            Animations[HandsAnimationType.Idle] = "Idle";
            Animations[HandsAnimationType.Attack] = "Attack";
            Animations[HandsAnimationType.Run] = "Run";
        }
    }
}
