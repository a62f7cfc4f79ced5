using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Technics
{
    public class CarPlacer: MonoBehaviour
    {

    }
}
