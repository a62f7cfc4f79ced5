/*
 * Declares an empty MonoBehaviour component with no fields or methods of its own.
 */
using Models;
using UnityEngine;

namespace Controllers.World.Technics
{
    public class CarPlacer: MonoBehaviour
    {

    }
}
