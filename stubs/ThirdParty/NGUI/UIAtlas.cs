// Stand-in for NGUI (third-party Unity asset): sprite atlas, a component found by name; holds no pixels.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
