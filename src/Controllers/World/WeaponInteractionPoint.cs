/*
 * A scene component that holds references to two particle systems, named for blood and sawdust
 * effects, which are assigned in the inspector.
 */
namespace Controllers.World
{
    using UnityEngine;

    public class WeaponInteractionPoint : MonoBehaviour
    {
        public ParticleSystem BloodFxParticleGen;
        public ParticleSystem SawdustFxParticleGen;
        
        public void Emit(string emitType)
        {
            
        }
    }
}
