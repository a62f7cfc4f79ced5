// Stand-in for AQUAS Water (third-party Unity asset): the water reflection component. Only the
// component exists (the game turns it on and off); nothing is rendered.
using UnityEngine;

public class AQUAS_Reflection : MonoBehaviour
{
}
