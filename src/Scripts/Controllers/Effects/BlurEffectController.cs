/*
 * Fades a blur material in and out on this object's renderer. Initialize must run first because it
 * caches the renderer and the material instance that later calls write to. EnableEffect and
 * DisableEffect each stop the other's coroutine, then start their own, which changes the shader's
 * "_blurSizeXY" value every frame. The renderer is turned on when a fade-in starts and off when a
 * fade-out ends. The last level applied is kept, so a fade-out starts from the current blur.
 */
using System.Collections;
using UnityEngine;

namespace Controllers.Effects
{
    /// <summary>
    /// Контроллер эффекта "Blur". Контролирует включение/выключение и настойки данного эффекта.
    /// Повешен на GameObject с эффектом "Blur".
    /// </summary>
    public class BlurEffectController : MonoBehaviour
    {   
        private Transform _cachedTransform;
        private Material _material;
        private Renderer _renderer;
        /// <summary>
        /// Last normalized blur level applied; a fade-out starts from this value.
        /// </summary>
        private float _effectValue;
        private Coroutine _enableCoroutine;
        private Coroutine _disableCoroutine;
         
        private const float MIN_EFFECT_VALUE = 0f;
        private const float MAX_EFFECT_VALUE = 10f;

        public void Initialize(GameManager gameManager)
        {
            _cachedTransform = transform;
            _renderer = _cachedTransform.GetComponent<Renderer>();
            _material = _renderer.material;
        }

        /// <summary>
        /// Функция включения эффекта. Доступны два параметра:  
        /// effectValue - уровень "размытости".
        /// adjustTime - время, за которое будет произведено включение эффекта.
        /// </summary>
        public void EnableEffect(float effectValue, float adjustTime)
        {
            if (_disableCoroutine != null)
            {
                StopCoroutine(_disableCoroutine);
            }
            _enableCoroutine = StartCoroutine(EnableEffectCoroutine(effectValue, adjustTime));
        }

        /// <summary>
        /// Функция выключения эффекта:  
        /// adjustTime - время, за которое будет произведено выключение эффекта.
        /// </summary>
        public void DisableEffect(float adjustTime)
        {
            if (_enableCoroutine != null)
            {
                StopCoroutine(_enableCoroutine);
            }
            _disableCoroutine = StartCoroutine(DisableEffectCoroutine(adjustTime));
        }
        
        private void SetEffectValue(float effectValue)
            //Данная функция задает уровень размытиия.
        {
            _effectValue = effectValue;
            // Mathf.Lerp clamps the level to 0..1, so 0.5 gives a blur size of 5 and any value
            // above 1 gives 10.
            _material.SetFloat("_blurSizeXY", Mathf.Lerp(MIN_EFFECT_VALUE, MAX_EFFECT_VALUE, effectValue));
         }
            
        private IEnumerator EnableEffectCoroutine(float effectValue, float adjustTime) //возможно неактуальная функция
        {
            SetEffectValue(0f);

            _renderer.enabled = true;

            var changeTime = 0f;
            // Example: effectValue 0.8 with adjustTime 2 gives 0.4 (blur size 4) after one second.
            // With adjustTime 0 the loop is skipped, so nothing is divided by zero and the final
            // value is set at once.
            while (changeTime < adjustTime)
            {
                SetEffectValue(effectValue * (changeTime / adjustTime));
                changeTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            SetEffectValue(effectValue);
            _enableCoroutine = null;
        }

        private IEnumerator DisableEffectCoroutine(float adjustTime)//возможно неактуальная функция
        {
            var changeTime = adjustTime;
            var startEffectValue = _effectValue;
            // Scales linearly down from the starting level to 0 as changeTime runs out.
            while (changeTime > 0)
            {
                SetEffectValue(startEffectValue * (changeTime / adjustTime));
                changeTime -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            SetEffectValue(0f);
            _renderer.enabled = false;
            _disableCoroutine = null;
        }
    }
}
