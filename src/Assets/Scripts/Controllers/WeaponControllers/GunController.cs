/*
 * Drives a weapon's muzzle flash and its reload timer. MakeShotEffect shows FireEffect for 0.05
 * seconds and cancels any reload in progress. ReloadWeapon waits the given time and then tells the
 * player's current item controller that reloading has finished. Initialize must supply the player
 * before a reload can complete.
 */
using System.Collections;
using Controllers.Characters.PlayerControllers;
using Models;
using UnityEngine;


namespace Controllers.WeaponControllers
{
    public class GunController: MonoBehaviour
    {
        public GameObject FireEffect;
        private PlayerViewController _pvc;
        private Coroutine _reloadCoroutine;
        private bool _reloadStarted;

        public void Initialize(PlayerViewController player)
        {
            _pvc = player;
        }

		public void MakeShotEffect()
        {
            // Firing during a reload stops the timer, so ReloadFinished is not sent for that
            // reload.
            if (_reloadStarted)
            {
                _reloadStarted = false;
                StopCoroutine(_reloadCoroutine);
            }
            if (FireEffect != null)
            {

                StartCoroutine(AnimCoroutine());
            }
        }
        private IEnumerator AnimCoroutine() 
        {
            FireEffect.SetActive(true);
            yield return new WaitForSeconds(0.05f);
            FireEffect.SetActive(false);
            yield break;
        }

		private IEnumerator ReloadCoroutine(float reloadTime)
		{
            // This flag tells MakeShotEffect whether _reloadCoroutine is still waiting.
            _reloadStarted = true;
            yield return new WaitForSeconds(reloadTime);
            _reloadStarted = false;
            OnReloadFinished();
            yield break;
		}

		public void ReloadWeapon(float reloadTime)
        {
            _reloadCoroutine = StartCoroutine(ReloadCoroutine(reloadTime));
        }

		public void OnReloadFinished()
        {
            _pvc.PlayerEquipmentController.GetCurrentItemController().ReloadFinished();
        }
        private void OnDestroy()
        {
            StopAllCoroutines();
        }
    }
}
