/*
 * Base component for the first-person hands. It maps each hands animation type to an Animator
 * trigger name and fires the trigger for a requested type. Initialize must run before
 * SetAnimation, because it fetches the Animator and creates the map that subclasses fill in
 * InitAnimations. It also destroys the object held in the hands on ClearHands.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems
{
    public class BaseHandsController : MonoBehaviour
    {
        /// <summary>
        /// Точка спавна всякого
        /// </summary>
        public GameObject WeaponPlacer;

        /// <summary>
        /// Последняя установленная анимация
        /// </summary>
        [HideInInspector]
        public HandsAnimationType LastAnimationType;

        /// <summary>
        /// Types missing from this map are ignored by SetAnimation, so each subclass decides which
        /// animations it supports.
        /// </summary>
        protected Dictionary<HandsAnimationType, string> Animations;

        /// <summary>
        /// Аниматор
        /// </summary>
        protected Animator HandsAnimator;

        /// <summary>
        /// Текущее тестовое оружие
        /// </summary>
        public GameObject InstantiatedWeapon { get; set; }

        public void Initialize()
        {
            HandsAnimator = GetComponent<Animator>();
            Animations = new Dictionary<HandsAnimationType, string>();
            InitAnimations();
        }

        protected virtual void InitAnimations()
        {
            LastAnimationType = HandsAnimationType.None;
        }

        /// <summary>
        /// Установка анимации
        /// </summary>
        /// <param name="animationType"></param>
        public void SetAnimation(HandsAnimationType animationType)
        {
            if (Animations.ContainsKey(animationType))
            {
                // Every known trigger is reset first, so a trigger set earlier but not yet
                // consumed cannot fire after the new one.
                foreach (string animationName in Animations.Values)
                {
                    HandsAnimator.ResetTrigger(animationName);
                }

                HandsAnimator.SetTrigger(Animations[animationType]);
                LastAnimationType = animationType;
            }
        }

        /// <summary>
        /// // Удаление объекта в руках
        /// </summary>
        public void ClearHands()
        {
            if (InstantiatedWeapon != null)
            {
                Destroy(InstantiatedWeapon);
            }
        }
    }
}
