/*
 * Base for the hands view, which plays hand animations and holds the spawned weapon object.
 * Initialize gets the Animator, creates the map from animation type to trigger name, and lets
 * subclasses fill that map through InitAnimations. SetAnimation then fires the mapped trigger.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.World.Base;
using Controllers.Characters.PlayerControllers.PlayerActions;
using Models.Items;
using UI.UiHelpScripts;
using UnityEngine;

namespace Models.PlayerItems
{
    public class BaseHandsController : MonoBehaviour
    {
        public GameObject InstantiatedWeapon { get; set; }
        public GameObject WeaponPlacer;
        protected Animator HandsAnimator;
        [HideInInspector]
        public HandsAnimationType LastAnimationType;
        protected Dictionary<HandsAnimationType, string> Animations;

        public void Initialize()
        {
            HandsAnimator = GetComponent<Animator>();
            Animations = new Dictionary<HandsAnimationType, string>();
            InitAnimations();
        }

        protected virtual void InitAnimations()
        {
            // Subclasses call this base before adding their triggers, so LastAnimationType starts
            // at None.
            LastAnimationType = HandsAnimationType.None;
        }

        public void SetAnimation(HandsAnimationType animationType)
        {
            // A type with no trigger in the map is ignored and leaves LastAnimationType unchanged.
            if (Animations.ContainsKey(animationType))
            {
                // Every mapped trigger is reset first, so a trigger still pending from an earlier
                // call cannot fire after the new one.
                foreach (var animation in Animations.Values)
                {
                    HandsAnimator.ResetTrigger(animation);
                }
                HandsAnimator.SetTrigger(Animations[animationType]);
                LastAnimationType = animationType;
            }
        }

        public void ClearHands()
        {
            // Only the weapon object is destroyed; the hands object itself stays.
            if (InstantiatedWeapon != null)
                Destroy(InstantiatedWeapon);
        }
    }
}
