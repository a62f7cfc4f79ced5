/*
 * Holds a world identifier that GenerateWorldId replaces with a new random GUID string.
 */
using System;
using UnityEngine;

namespace Controllers.World
{
    public class GlobalIDComponent : MonoBehaviour
    {
        [SerializeField] public string WorldId;

        public void GenerateWorldId()
        {
            WorldId = Guid.NewGuid().ToString();
        }
    }
}
