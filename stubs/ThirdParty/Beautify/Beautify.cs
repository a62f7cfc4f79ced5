// Stand-in for Beautify (third-party Unity asset, namespace BeautifyEffect): the image enhancement
// camera effect. Only the component exists; nothing is rendered.
using UnityEngine;

namespace BeautifyEffect
{
    public class Beautify : MonoBehaviour
    {
    }
}
