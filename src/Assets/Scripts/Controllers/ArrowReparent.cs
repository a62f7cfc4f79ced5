/*
 * Marker component: arrows that hit an object carrying it become its children.
 */
using UnityEngine;

namespace Controllers
{
    public class ArrowReparent : MonoBehaviour
    {

    }
}
