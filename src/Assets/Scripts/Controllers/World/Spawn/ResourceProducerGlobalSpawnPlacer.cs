/*
 * Spawns resource producers at random spots across the whole active terrain instead of inside a
 * zone shape. It reuses the parent's spawn list, placer setup and placer list. Each accepted spawn
 * keeps drawing terrain positions until a downward raycast lands on the terrain collider itself.
 */
using Models;
using Models.SaveModels.SpawnZone;
using UnityEngine;

namespace Controllers.World.Spawn
{
    public class ResourceProducerGlobalSpawnZone : ResourceProducersSpawnZone
    {
        private Vector3 _spawnPos;
        
        protected override void SpawnObjects()
        {
            Collider collider = Terrain.activeTerrain.GetComponent<Collider>();
            
            foreach (var producerType in SpawnList)
            {
                for (var i = 0; i < producerType.Amount; i++)
                {
                    // Each of Amount attempts rolls a float from 0 to 100 against Chance, so
                    // Chance 25 spawns on about a quarter of the attempts and Chance 100 spawns on
                    // every one.
                    if (Random.Range(0f, 100f) <= producerType.Chance)
                    {
                        var resourceProducerWorldPlacer = new ResourceProducerWorldPlacer();
                        _spawnPos = UI.GameHelper.GetRandomPosition(Terrain.activeTerrain);
                        
                        RaycastHit hit = new RaycastHit();
                        
                        // The loop is left through the break once a raycast hits the terrain
                        // collider.
                        while (hit.collider != collider)
                        {
                            // Casting from 50 units above the sampled point lets the ray strike
                            // whatever sits on top of the terrain there before the terrain itself.
                            if (Physics.Raycast(_spawnPos + Vector3.up * 50f, Vector3.down, out hit))
                            {
                                if (hit.collider == collider)
                                {
                                    resourceProducerWorldPlacer.Position = _spawnPos;
                                    resourceProducerWorldPlacer.ProducerType = FactoryManager.ResourceProducerTemplatesPool.GetNameString(producerType.ResourceProducerPlacerType);
                                    resourceProducerWorldPlacer.RootObject = RootObject;
                                    resourceProducerWorldPlacer.InitSaveModel();
                                    resourceProducerWorldPlacer.UpdateOwnerCluster();
                                    Placers.Add(resourceProducerWorldPlacer);
                                    break;
                                }
                                else
                                {
                                    // Something other than the terrain was hit first, so a new
                                    // position is drawn rather than placing the producer on that
                                    // object.
                                    _spawnPos = UI.GameHelper.GetRandomPosition(Terrain.activeTerrain);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
