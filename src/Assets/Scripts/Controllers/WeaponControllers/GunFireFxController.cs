/*
 * The effect objects stay hidden; each call shows one for a fixed time by a coroutine (turned on,
 * waited on, turned off), and a shot shows the flash plus, when asked, the shell.
 */
using System.Collections;
using UnityEngine;

namespace Controllers.WeaponControllers
{
    // The effects of a fire weapon held in hand: the muzzle flash of a shot, the ejected shell, the reload effect.
    public class GunFireFxController : MonoBehaviour
    {
        public GameObject FireEffect;
        public GameObject ShellEffect;
        public GameObject ReloadEffect;

        /// <summary>
        /// Times are in seconds: at 60 frames per second the 0.05 s flash stays on for about three
        /// frames.
        /// </summary>
        private const float FIRE_EFFECT_TIME = 0.05f;
        private const float SHELL_EFFECT_TIME = 0.5f;
        private const float RELOAD_EFFECT_TIME = 0.5f;

        public void MakeShotEffect(bool ejectShell = false)
        {
            ShowEffect(FireEffect, FIRE_EFFECT_TIME);

            if (ejectShell)
            {
                ShowEffect(ShellEffect, SHELL_EFFECT_TIME);
            }
        }

        public void MakeReloadEffect()
        {
            ShowEffect(ReloadEffect, RELOAD_EFFECT_TIME);
        }

        private void ShowEffect(GameObject effect, float time)
        {
            // A missing effect is skipped, and so is the whole call while this object is inactive,
            // because Unity cannot start a coroutine on an inactive object.
            if (effect != null && gameObject.activeInHierarchy)
            {
                StartCoroutine(EffectCoroutine(effect, time));
            }
        }

        private IEnumerator EffectCoroutine(GameObject effect, float time)
        {
            effect.SetActive(true);
            yield return new WaitForSeconds(time);
            effect.SetActive(false);
        }

        private void OnDestroy()
        {
            // Coroutines still waiting are dropped with the object, so none of them turns an
            // effect off afterwards.
            StopAllCoroutines();
        }
    }
}
