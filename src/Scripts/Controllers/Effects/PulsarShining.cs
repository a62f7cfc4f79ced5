using DG.Tweening;
using UnityEngine;

namespace Controllers.Effects
{
    /// <summary>
    /// Контроллер применения анимации пульсации к материалу.
    /// Переменные настраиваются по этой логике: 
    /// TargetMeshRenderer - Главный скрипт Mesh Renderer на обьекте которому нужно применить анимацию
    /// TargetMaterialIdx - индекс материала на котором нужно проиграть анимацию, начинается с 0
    /// Duration - время анимации в секундах
    /// </summary>
    public class PulsarShining : MonoBehaviour
    {
        public MeshRenderer TargetMeshRenderer;
        public int TargetMaterialIdx;
        public float Duration;
        
        private void Start()
        {
            if (TargetMeshRenderer != null)
            {
                var targetMaterial = TargetMeshRenderer.materials[TargetMaterialIdx];
                targetMaterial.DOColor(Color.cyan, "_Color", Duration).SetLoops(-1, LoopType.Yoyo);
            }
        }
    }
}
