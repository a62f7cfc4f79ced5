// Stand-in for Unity Standard Assets (Unity asset package, namespace UnityStandardAssets.ImageEffects):
// the sun shafts camera effect. It keeps the sun it is given; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class SunShafts : MonoBehaviour
    {
        public Transform sunTransform;
    }
}
