/*
 * Builds sample player constructions on the terrain through the level's ConstructionManager.
 * StartTest synchronously builds two single-storey-plus-loft houses (brick and wood variants) and
 * a two-floor brick and glass house, each started from a foundation template placed at terrain
 * height and then grown by attaching pieces to numbered placers of already placed objects through
 * PlaceIn. GetConstructionTemplace creates a fresh template per call, which PlaceIn uses once to
 * read a rotation angle and then destroys. BuildAllConstructions is a coroutine that instead tries
 * each queued item name against every placer of every existing construction, waiting installDelay
 * between placements. In every build, each call uses the object returned by an earlier call, so
 * the statements can't be reordered freely.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.MapConstructions;
using UnityEngine;

namespace Assets.Scripts.Controllers.MainManagers
{
    public class TestBuildingManager : MonoBehaviour
    {
        /// <summary>
        /// Only BuildAllConstructions reads this; its y is overwritten with the sampled terrain
        /// height on each run, so only x and z decide where that build starts.
        /// </summary>
        private Vector3 _spawnPos = new Vector3(671, 0,712);
        /// <summary>
        /// Seconds the coroutine waits after each successful placement, so pieces appear one by one
        /// rather than in a single frame.
        /// </summary>
        private float installDelay = .1f;

        public TestBuildingManager()
        {
        }


        /// <summary>
        /// Runs all three builds one after another within this single call, with no yields. World
        /// positions are fixed: (18,0,80) brick, (18,0,100) wood and (40,0,80) for the glass house;
        /// each y is replaced by the terrain height before use.
        /// </summary>
        public void StartTest()
        {
            BuildHouse(true, new Vector3(18, 0, 80));
            BuildHouse(false, new Vector3(18, 0, 100));
            Build2FloorBrickGlassHouse();
        }

        /// <summary>
        /// Must be driven with StartCoroutine to advance past its first yield. Instead of fixed
        /// placer indices, it places each queued item on the first matching, enabled placer it
        /// finds, so the result depends on the order of Constructions and of each object's placer
        /// lists.
        /// </summary>
        private IEnumerator BuildAllConstructions()
        {
            #region Build Levels

            // The manager is looked up through the game's singleton chain on every run, so this
            // requires GameManager.Instance and the level's construction managers to already
            // exist.
            var constructionManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager
                .PlayerConstructionsManager
                .ConstructionManager;

            // Item definitions are fetched by their string key from the shared item pool.
            var foundationItem = ItemBasePool.GetItem("wood_foundation");

            // The template prefab is instantiated with no parent; its position is then set below
            // before it is handed to the manager.
            var templateGo =
                AssetResourcesManager.InstantiateFromReference(foundationItem.PrefabsProperties.TemplatePrefab,
                    null, false);

            // Sets y to the terrain height sampled at the stored x and z, so the first foundation
            // sits on the ground surface.
            _spawnPos.y = Terrain.activeTerrain.SampleHeight(_spawnPos);
            templateGo.transform.position = _spawnPos;

            // Placing this first foundation gives the loop below at least one construction whose
            // placers can receive the queued pieces.
            var mainFoundation = constructionManager.PlaceConstructionObjectFromTemplate(templateGo, foundationItem);

            // Foundations come first, then walls, ceilings, roofs and fittings, because each entry
            // can only go on a placer exposed by something already built. Repeated names mean that
            // many separate placements of the same item.
            var installQueue = new List<string>
            {
                "wood_foundation",
                "wood_foundation",
                "brick_foundation",
                "brick_foundation",
                "brick_foundation",
                "wood_foundation_rounded",                
                "wood_foundation_rounded",
                "brick_foundation_rounded",
                "brick_foundation_rounded",
                
                "brick_wall", "brick_wall",
                "wood_wall", "wood_wall", "wood_wall_rounded",
                "glass_wall", "glass_wall", "glass_wall",
                "brick_wall_window", 
                "wood_wall_window","wood_wall_window_rounded",
                "brick_wall_door",
                "wood_wall_door",
                "sliding_glass_door",
                
                "wood_ceiling", "wood_ceiling", "wood_ceiling",
                "wood_ceiling_rounded",
                "wood_stairs",
                
                "wood_roof_edge",
                "wood_roof_corner","wood_roof_corner_inner",
                "wood_roof_flat",
                "wood_roof_flat",
                "wood_roof_rounded","wood_roof_triangle","wood_roof_triangle",
                "glass_roof_flat",
                "wood_wall_half",
                "wood_wall_half",
                "brick_wall_half",
                "wood_foundation_stairs",
                "wood_foundation_stairs_triangle",
                "brick_foundation_stairs_triangle",
                
                "wood_railing_flat",
                "wood_railing_rounded",
                "elevator_foundation",
                "elevator_shaft","elevator_shaft","elevator_shaft",
                
                "wood_garage_ramp",
                "wood_garage_wall_door"
            };

            foreach (var itemName in installQueue)
            {
                // The flag records whether any placer in any construction accepted this item; it
                // is reset for each name.
                var constructionItem = ItemBasePool.GetItem(itemName);
                var itemwaPlaced = false;
                // Breaking out of both loops right after a placement means the enumerators over
                // Constructions and its placer lists are not advanced again after a placement that
                // may have changed those collections.
                foreach (var construction in constructionManager.Constructions)
                {
                    // The item's custom properties decide which placer list is searched and which
                    // type name is matched: custom objects use CustomPartsPlacers, structural
                    // parts use PartPlacers.
                    if (constructionItem.Construction.ConstructionCustomProperties.Initialized) //custom object
                    {
                        // A custom piece is placed through the placer's MainObject rather than
                        // through the construction manager.
                        foreach (var placer in construction.CustomPartsPlacers)
                        {
                            if (placer.CanPlaceHere(constructionItem.Construction.ConstructionCustomProperties
                                    .ConstructionTypeName))
                            {
                                // A placer whose collider is disabled is skipped and the search
                                // moves to the next placer of the same construction.
                                if (placer.Collider.enabled == false)
                                    continue;
                                placer.MainObject.PlaceCustomObject(constructionItem, placer);
                                // The wait happens before the flag is set, so the item counts as
                                // placed only after the delay ends.
                                yield return new WaitForSeconds(installDelay);
                                itemwaPlaced = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Structural pieces go through the construction manager with its default
                        // rotation, since this path supplies no template or angle.
                        foreach (var placer in construction.PartPlacers)
                        {
                            if (placer.CanPlaceHere(constructionItem.Construction.ConstructionDetailProperties
                                    .ConstructionTypeName))
                            {
                                // Same rule as the custom branch: a disabled collider means this
                                // placer is passed over.
                                if (placer.Collider.enabled == false)
                                    continue;
                                // The returned object is not needed here because later items find
                                // their placers by searching Constructions again.
                                var placedCeil =
                                    constructionManager.PlaceConstructionObjectOnSelectedPlacer(placer,
                                        constructionItem);
                                yield return new WaitForSeconds(installDelay);
                                itemwaPlaced = true;
                                break;
                            }
                        }
                    }

                    // Stops at the first construction that took the item, so each queue entry is
                    // placed at most once.
                    if (itemwaPlaced)
                        break;
                }


                // A name that found no usable placer is logged and skipped; the loop goes on with
                // the next name rather than stopping.
                if (!itemwaPlaced)
                {
                    Debug.LogError("Can't place "+itemName);
                }
            }

            #endregion
        }


        /// <summary>
        /// useBrick switches only the foundation, rounded foundation, plain wall, door wall and
        /// window wall between brick and wood; every other piece is always wood. The layout, placer
        /// indices and rotations are identical for both variants.
        /// </summary>
        private void BuildHouse(bool useBrick , Vector3 startPoint)
        {
            var constructionManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager
                .PlayerConstructionsManager
                .ConstructionManager;
            #region finding items
            // Each item is resolved once and reused across all placements of that kind below.
            var foundationItem = ItemBasePool.GetItem(useBrick ? "brick_foundation" : "wood_foundation");
            var foundationRoundedItem = ItemBasePool.GetItem(useBrick ? "brick_foundation_rounded" : "wood_foundation_rounded");
            var wallItem = ItemBasePool.GetItem(useBrick ? "brick_wall" : "wood_wall");
            var wallWithDoorItem = ItemBasePool.GetItem(useBrick ? "brick_wall_door" : "wood_wall_door");
            var wallWithWindowItem = ItemBasePool.GetItem(useBrick ? "brick_wall_window" : "wood_wall_window");
            // These wall, ceiling, roof, stair, window and door items use fixed names, independent
            // of useBrick.
            var wallWithRoundedWindowItem = ItemBasePool.GetItem("wood_wall_window_rounded");
            var wallRoundedItem = ItemBasePool.GetItem("wood_wall_rounded");
            var ceilItem = ItemBasePool.GetItem("wood_ceiling");
            var ceilRoundedItem = ItemBasePool.GetItem("wood_ceiling_rounded");
            var roofEdgeItem = ItemBasePool.GetItem("wood_roof_edge");
            var roofRoundedItem = ItemBasePool.GetItem("wood_roof_rounded");
            var roofFlatItem = ItemBasePool.GetItem("wood_roof_flat");
            var stairsItem = ItemBasePool.GetItem("wood_stairs");
            var windowItem = ItemBasePool.GetItem("wood_window");
            var doorItem = ItemBasePool.GetItem("wood_door");
            #endregion



            // Grounds the start point on the terrain surface at its x and z before the first
            // foundation is placed.
            startPoint.y = Terrain.activeTerrain.SampleHeight(startPoint);
            // GetConstructionTemplace returns null for items without detail properties, so the
            // foundation item must be a detail construction for CachedTransform to be reachable
            // here.
            var foundationTemplate = GetConstructionTemplace(foundationItem);
            foundationTemplate.CachedTransform.position = startPoint;
            var foundationObj =
                constructionManager.PlaceConstructionObjectFromTemplate(foundationTemplate.gameObject,
                    foundationItem);

            // The first template is removed after the manager has placed the real foundation;
            // Unity performs the destroy at the end of the frame.
            UnityEngine.Object.Destroy(foundationTemplate.gameObject);

            //Place foundation
            var foundationOut0 = PlaceIn(constructionManager, foundationObj, 0, foundationRoundedItem,
                GetConstructionTemplace(foundationRoundedItem));
            
            // Passing rotationCount 1 turns the rounded foundation template once before its angle
            // is read, giving it a different facing from foundationOut0.
            var foundationOut2 = PlaceIn(constructionManager, foundationObj, 2, foundationRoundedItem,
            GetConstructionTemplace(foundationRoundedItem),1);
            // For the foundations, the name suffix follows the placer path from foundationObj:
            // foundationIn3_3_0 is placer 0 of the object on placer 3 of the object on placer 3 of
            // foundationObj.
            var foundationIn3 = PlaceIn(constructionManager, foundationObj, 3, foundationItem, GetConstructionTemplace(foundationItem));
            var foundationIn3_0 = PlaceIn(constructionManager, foundationIn3, 0, foundationItem, GetConstructionTemplace(foundationItem));
            var foundationIn3_2 = PlaceIn(constructionManager, foundationIn3, 2, foundationItem, GetConstructionTemplace(foundationItem));
            var foundationIn3_3 = PlaceIn(constructionManager, foundationIn3, 3, foundationItem, GetConstructionTemplace(foundationItem));
            // The rounded foundation on this side is rotated once, like foundationOut2, while the
            // one on placer 2 below keeps the default facing.
            var foundationIn3_3_0 = PlaceIn(constructionManager, foundationIn3_3, 0, foundationRoundedItem, GetConstructionTemplace(foundationRoundedItem),1);  
            var foundationIn3_3_2 = PlaceIn(constructionManager, foundationIn3_3, 2, foundationRoundedItem, GetConstructionTemplace(foundationRoundedItem)); 


            //Place walls inside first layer

            var wallOut4 = PlaceIn(constructionManager, foundationObj, 4, wallItem, GetConstructionTemplace(wallItem));

            // Ground-floor walls are attached to foundation placers; the placer index, not the
            // variable name, decides which side each wall takes.
            var wallWithRoundedWindowIn2 =
                PlaceIn(constructionManager, foundationOut0, 2, wallWithRoundedWindowItem, GetConstructionTemplace(wallWithRoundedWindowItem));
            // Placer 6 of foundationIn3_0 receives the window wall; later the wood window is
            // placed into placer 0 of this wall.
            var wallWithWindowIn3_0 =
                
                PlaceIn(constructionManager, foundationIn3_0, 6, wallWithWindowItem, GetConstructionTemplace(wallWithWindowItem));
            // Rounded walls go on the rounded foundations so their curve matches the edge below.
            var wallRoundedIn2 =
                PlaceIn(constructionManager, foundationIn3_3_0, 2, wallRoundedItem, GetConstructionTemplace(wallRoundedItem));
            var wallIn5 = PlaceIn(constructionManager, foundationIn3_3, 5, wallItem, GetConstructionTemplace(wallItem));

            var wallWIndowRoundedIn2 =
                PlaceIn(constructionManager, foundationIn3_3_2, 2, wallWithRoundedWindowItem, GetConstructionTemplace(wallWithRoundedWindowItem));
            // The door wall on placer 7 of foundationIn3_2 later carries a ceiling, an upper
            // window wall and the wood door.
            var wallDoorIn7 =
                PlaceIn(constructionManager, foundationIn3_2, 7, wallWithDoorItem, GetConstructionTemplace(wallWithDoorItem));
            var wallRoundedIn2_2 =
                PlaceIn(constructionManager, foundationOut2, 2, wallRoundedItem, GetConstructionTemplace(wallRoundedItem));
            //Place stairs in second floor
            var stairsIn8 = PlaceIn(constructionManager, foundationIn3, 8, stairsItem, GetConstructionTemplace(stairsItem));
            
            //Place ceilings
            var ceilIn2 = PlaceIn(constructionManager, wallOut4, 2, ceilItem,  GetConstructionTemplace(ceilItem));
            // Ceilings attach to placers on the ground-floor walls, so each ceiling requires its
            // supporting wall to have been placed first.
            var ceilOut1 = PlaceIn(constructionManager, wallWithRoundedWindowIn2, 1, ceilRoundedItem ,GetConstructionTemplace(ceilRoundedItem));
            var ceilIn3 = PlaceIn(constructionManager, wallWithWindowIn3_0, 2, ceilItem, GetConstructionTemplace(ceilItem));
            // Some ceilings chain from other ceilings: ceilOut0 hangs from ceilIn3, ceilIn3_3 from
            // ceilOut0 and ceilOut3 from ceilIn3_3.
            var ceilOut0 = PlaceIn(constructionManager, ceilIn3, 0, ceilRoundedItem, GetConstructionTemplace(ceilRoundedItem)); 
            var ceilIn3_3 = PlaceIn(constructionManager, ceilOut0, 1, ceilItem, GetConstructionTemplace(ceilItem));
            var ceilOut3 = PlaceIn(constructionManager, ceilIn3_3, 3, ceilRoundedItem, GetConstructionTemplace(ceilRoundedItem)); 
            var ceilIn3_2 = PlaceIn(constructionManager, wallDoorIn7, 2, ceilItem, GetConstructionTemplace(ceilItem));
            var ceilOut0_2 = PlaceIn(constructionManager, wallRoundedIn2_2, 0, ceilRoundedItem, GetConstructionTemplace(ceilRoundedItem)); 
            //Place walls inside second layer
            var wallIn5_2 = PlaceIn(constructionManager, ceilIn2, 4, wallItem, GetConstructionTemplace(wallItem));
            // Second-floor walls come from two sources: placer 4 of a ceiling here, or placer 0 of
            // a ground-floor wall below.
            var wallIn2 = PlaceIn(constructionManager, ceilOut1, 4, wallRoundedItem, GetConstructionTemplace(wallRoundedItem));
            var wallDoorIn2_3 = PlaceIn(constructionManager, ceilIn3, 4, wallItem, GetConstructionTemplace(wallItem));
            var wallIn2_4 = PlaceIn(constructionManager, ceilOut0, 4, wallWithRoundedWindowItem, GetConstructionTemplace(wallWithRoundedWindowItem));
            // Stacks a wall directly on wallIn5 through that wall's placer 0, without a ceiling in
            // between.
            var wallIn3_4 = PlaceIn(constructionManager, wallIn5, 0, wallItem, GetConstructionTemplace(wallItem));
            var wallIn4_4 = PlaceIn(constructionManager, wallWIndowRoundedIn2, 0, wallRoundedItem, GetConstructionTemplace(wallRoundedItem));
            var windowIn0 = PlaceIn(constructionManager, wallDoorIn7, 0, wallWithWindowItem , GetConstructionTemplace(wallWithWindowItem));
            var wallWindowIn1 = PlaceIn(constructionManager, wallRoundedIn2_2, 1, wallWithRoundedWindowItem , GetConstructionTemplace(wallWithRoundedWindowItem));

            // Roof pieces attach to upper walls, and some chain from other roof pieces, such as
            // roofOut0 from roofO1 and roofFlatOut0 from roofEdgeOut2.
            var roofEdgeOut2 = PlaceIn(constructionManager, wallIn5_2, 2, roofEdgeItem, GetConstructionTemplace(roofEdgeItem));
            
            var roofO1 = PlaceIn(constructionManager, wallIn2, 0, roofRoundedItem , GetConstructionTemplace(roofRoundedItem));
            var roofOut0 = PlaceIn(constructionManager, roofO1, 0, roofEdgeItem, GetConstructionTemplace(roofEdgeItem));
            
            var roofO1_2 = PlaceIn(constructionManager, wallIn2_4, 1, roofRoundedItem, GetConstructionTemplace(roofRoundedItem));
            
            // The edge piece continues from the rounded roof roofO1_2 through that piece's placer
            // 0.
            var roofEdgeOut0 = PlaceIn(constructionManager, roofO1_2, 0, roofEdgeItem, GetConstructionTemplace(roofEdgeItem));
            
            var roofRoundedO1 = PlaceIn(constructionManager, wallIn4_4, 0, roofRoundedItem, GetConstructionTemplace(roofRoundedItem));

            var roofIn0 = PlaceIn(constructionManager, windowIn0, 2, roofEdgeItem, GetConstructionTemplace(roofEdgeItem));

            var roofRoundedOut1 = PlaceIn(constructionManager, wallWindowIn1, 1, roofRoundedItem, GetConstructionTemplace(roofRoundedItem));
            
            // The flat roof is attached to the edge piece placed on wallIn5_2, so that edge must
            // exist first.
            var roofFlatOut0 = PlaceIn(constructionManager, roofEdgeOut2, 0, roofFlatItem, GetConstructionTemplace(roofFlatItem));

            // No template is passed, so if these go through PartPlacers the rotation is 0; as
            // custom objects, they go into CustomPartsPlacers[0] of the window and door walls.
            // Return values are not kept.
            PlaceIn(constructionManager, wallWithWindowIn3_0, 0, windowItem);  
            PlaceIn(constructionManager, wallDoorIn7, 0, doorItem);  
            PlaceIn(constructionManager, windowIn0, 0, windowItem);  
            

        }
        /// <summary>
        /// Builds a fixed-layout house from brick foundations and walls with glass upper walls, a
        /// railed ceiling area, a corner, edge and glass roof, then fits electrical units, lamps,
        /// windows, doors, pictures and kitchen cabinets.
        /// </summary>
        private void Build2FloorBrickGlassHouse()
        {
            // This build has its own fixed start point and does not use _spawnPos.
            var startPoint = new Vector3(40, 0, 80);
            
            var constructionManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager
                .PlayerConstructionsManager
                .ConstructionManager;
#region finding items
            // Only the structural items here are given templates below; the fittings further down
            // are placed without one.
            var foundationItem = ItemBasePool.GetItem("brick_foundation");
            var wallItem = ItemBasePool.GetItem("brick_wall");
            var wallWithDoorItem = ItemBasePool.GetItem("brick_wall_door");
            var wallWithWindowItem = ItemBasePool.GetItem("brick_wall_window");
            var ceilItem = ItemBasePool.GetItem("wood_ceiling");
            var stairsItem = ItemBasePool.GetItem("wood_stairs");
            var windowGlassItem = ItemBasePool.GetItem("glass_wall");
            var doorGlassItem = ItemBasePool.GetItem("sliding_glass_door");
            
            var roofEdgeItem = ItemBasePool.GetItem("wood_roof_edge");
            var railingFlatItem = ItemBasePool.GetItem("wood_railing_flat");
            var roofGlassItem = ItemBasePool.GetItem("glass_roof_flat");
            var cornerStairsItem = ItemBasePool.GetItem("wood_roof_corner");
            
            // These fittings are placed last, after the walls and foundations that hold their
            // placers exist.
            var electricalControlUnitItem = ItemBasePool.GetItem("electrical_control_unit");
            var electricalSwitchItem = ItemBasePool.GetItem("electrical_switch");
            var electricalGeneratorItem = ItemBasePool.GetItem("electrical_generator");
            var fuelTankItem = ItemBasePool.GetItem("fuel_tank");
            var houseLampItem = ItemBasePool.GetItem("lamp_interior_1");
            var houseRGBlampItem = ItemBasePool.GetItem("lamp_interior_rgb_1");
            var houseExteriorLampl = ItemBasePool.GetItem("lamp_exterior_1");
            
            var windowItem = ItemBasePool.GetItem("wood_window");
            var doorItem = ItemBasePool.GetItem("wood_door");
            var picture1Item = ItemBasePool.GetItem("wall_picture_1");
            var picture2Item = ItemBasePool.GetItem("wall_picture_2");
            var picture3Item = ItemBasePool.GetItem("wall_picture_3");
            var picture4Item = ItemBasePool.GetItem("wall_picture_4");
            var picture5Item = ItemBasePool.GetItem("wall_picture_5");
            var picture6Item = ItemBasePool.GetItem("wall_picture_6");
            var picture7Item = ItemBasePool.GetItem("wall_picture_7");
            var picture8Item = ItemBasePool.GetItem("wall_picture_8");
            var picture9Item = ItemBasePool.GetItem("wall_picture_9");

            var cabinetUp1Item = ItemBasePool.GetItem("kitchen_cabinet_up_1");
            var cabinetUp2Item = ItemBasePool.GetItem("kitchen_cabinet_up_2");
            var cabinetUp3Item = ItemBasePool.GetItem("kitchen_cabinet_up_3");
            var cabinetUp4Item = ItemBasePool.GetItem("kitchen_cabinet_up_4");
            #endregion
            // Here the template is created straight from the prefab as a GameObject rather than
            // through GetConstructionTemplace, so ResetRotation is not called on it.
            var foundationTemplate = AssetResourcesManager.InstantiateFromReference(foundationItem.PrefabsProperties.TemplatePrefab, null, false);
            startPoint.y = Terrain.activeTerrain.SampleHeight(startPoint);
            foundationTemplate.transform.position = startPoint;
            var foundationObj =
                constructionManager.PlaceConstructionObjectFromTemplate(foundationTemplate,
                    foundationItem);
            // Destroys the GameObject itself because foundationTemplate is already the
            // instantiated object here.
            UnityEngine.Object.Destroy(foundationTemplate);
            
            //Place foundation
            var foundationIn3 = PlaceIn(constructionManager, foundationObj, 3, foundationItem, GetConstructionTemplace(foundationItem));
            // The foundation chain runs placer 3, 3, 2, 2, then turns through placer 1, 1, 0 and
            // 3, each step starting from the previous foundation.
            var foundationIn3_3 = PlaceIn(constructionManager, foundationIn3, 3, foundationItem, GetConstructionTemplace(foundationItem));
            var foundationIn3_3_2 = PlaceIn(constructionManager, foundationIn3_3, 2, foundationItem, GetConstructionTemplace(foundationItem)); 
            var foundationIn3_3_2_2 = PlaceIn(constructionManager, foundationIn3_3_2, 2, foundationItem, GetConstructionTemplace(foundationItem));
            
            var foundationIn3_3_2_2_1 = PlaceIn(constructionManager, foundationIn3_3_2_2, 1, foundationItem, GetConstructionTemplace(foundationItem)); 
            var foundationIn3_3_2_2_1_1 = PlaceIn(constructionManager, foundationIn3_3_2_2_1, 1, foundationItem, GetConstructionTemplace(foundationItem));
            
            var foundationIn3_3_2_2_1_1_0 = PlaceIn(constructionManager, foundationIn3_3_2_2_1_1, 0, foundationItem, GetConstructionTemplace(foundationItem));
            // The last foundation in the chain later receives the generator on custom placer 0 and
            // the fuel tank on custom placer 1.
            var foundationIn3_3_2_2_1_1_0_3 = PlaceIn(constructionManager, foundationIn3_3_2_2_1_1_0, 3, foundationItem, GetConstructionTemplace(foundationItem));
            
            
            //Place walls inside first layer
            var wallDoorIn7 = PlaceIn(constructionManager, foundationObj, 6, wallItem, GetConstructionTemplace(wallItem));

            // Ground-floor walls are chosen by the item passed, not by the variable name: this one
            // is a plain brick wall on placer 6.
            var wallWithWindowIn5 =
                PlaceIn(constructionManager, foundationIn3, 6, wallItem, GetConstructionTemplace(wallItem));
            // Despite its name this places the window wall on placer 6 of foundationIn3_3, and the
            // same foundation gets a plain wall on placer 5 below.
            var WallDoor4In5 =
                PlaceIn(constructionManager, foundationIn3_3, 6, wallWithWindowItem, GetConstructionTemplace(wallWithWindowItem));
            var wallWindowIn5 =
                PlaceIn(constructionManager, foundationIn3_3, 5, wallItem, GetConstructionTemplace(wallItem));
            
            var wallIn5 = PlaceIn(constructionManager, foundationIn3_3_2, 5, wallWithWindowItem, GetConstructionTemplace(wallWithWindowItem));

            var wallWindowIn3 =
                PlaceIn(constructionManager, foundationIn3_3_2_2, 5, wallItem, GetConstructionTemplace(wallItem));

            var wallIn7 =
                PlaceIn(constructionManager, foundationIn3_3_2_2, 7, wallItem, GetConstructionTemplace(wallItem));
            var wallIn3 = PlaceIn(constructionManager, foundationIn3_3_2_2_1, 7, wallItem,
                GetConstructionTemplace(wallItem));
            var wallIn4 = PlaceIn(constructionManager, foundationIn3_3_2_2_1_1, 7, wallWithWindowItem,
                GetConstructionTemplace(wallWithWindowItem));
            
            // foundationIn3_3_2_2_1_1 now holds two walls, the window wall on placer 7 and this
            // plain wall on placer 4.
            var wallOut4Door = PlaceIn(constructionManager, foundationIn3_3_2_2_1_1, 4, wallItem, GetConstructionTemplace(wallItem));
            
            var wallIn0_3 = PlaceIn(constructionManager, foundationIn3_3_2_2_1_1_0, 4, wallWithDoorItem,
                GetConstructionTemplace(wallWithDoorItem));
            
            // foundationObj also gets a second wall here, on placer 4, next to the plain wall on
            // placer 6.
            var wallOut7 = PlaceIn(constructionManager, foundationObj, 4,
                wallWithWindowItem, GetConstructionTemplace(wallWithWindowItem));
            
            //Place stairs in second floor
            var stairsIn8 = PlaceIn(constructionManager, foundationIn3_3_2_2, 8, stairsItem, GetConstructionTemplace(stairsItem));
            
            //Place ceilings

            var ceilIn6 = PlaceIn(constructionManager, wallDoorIn7, 2, ceilItem,  GetConstructionTemplace(ceilItem));
            
            
            // Each ground-floor wall gets a ceiling through its placer 2, forming the upper floor.
            var ceilIn2 = PlaceIn(constructionManager, wallWithWindowIn5, 2, ceilItem ,GetConstructionTemplace(ceilItem));
            var ceilIn5 = PlaceIn(constructionManager, WallDoor4In5, 2, ceilItem, GetConstructionTemplace(ceilItem));
            var ceilIn8 = PlaceIn(constructionManager, wallIn5, 2, ceilItem, GetConstructionTemplace(ceilItem));
            var ceilIn2_2 = PlaceIn(constructionManager, wallIn3, 2, ceilItem, GetConstructionTemplace(ceilItem));
            var ceilIn2_3 = PlaceIn(constructionManager, wallIn4, 2, ceilItem,
                GetConstructionTemplace(ceilItem));
            var ceilIn2_4 = PlaceIn(constructionManager, wallIn0_3, 2, ceilItem, GetConstructionTemplace(ceilItem));
            var ceilIn2_5 = PlaceIn(constructionManager, wallOut7, 2, ceilItem, GetConstructionTemplace(ceilItem));
            // ceilIn0_2 extends the floor from ceilIn2_2 through placer 3.
            var ceilIn0_2 = PlaceIn(constructionManager, ceilIn2_2, 3, ceilItem, GetConstructionTemplace(ceilItem));
            // Ceilings then chain outward from ceilIn2_5 through placer 1 and then placer 2 twice,
            // giving the area that the railings are attached to.
            var ceilIn0_5 = PlaceIn(constructionManager, ceilIn2_5, 1, ceilItem, GetConstructionTemplace(ceilItem));
            var ceilIn2_6 = PlaceIn(constructionManager, ceilIn0_5, 2, ceilItem, GetConstructionTemplace(ceilItem));

            var ceilIn2_7 = PlaceIn(constructionManager, ceilIn2_6, 2, ceilItem,
                GetConstructionTemplace(ceilItem));

            //Place railings
            var railingIn6 = PlaceIn(constructionManager, ceilIn0_5, 6, railingFlatItem, GetConstructionTemplace(railingFlatItem));
            // Railings use placers 4, 6 and 7 of the chained ceilings, so they depend on
            // ceilIn0_5, ceilIn2_6 and ceilIn2_7 existing.
            var railingIn7 = PlaceIn(constructionManager, ceilIn2_7, 7, railingFlatItem, GetConstructionTemplace(railingFlatItem));
            var railingIn4 = PlaceIn(constructionManager, ceilIn0_5, 4, railingFlatItem, GetConstructionTemplace(railingFlatItem));
            var railingIn4_2 = PlaceIn(constructionManager, ceilIn2_6, 4, railingFlatItem, GetConstructionTemplace(railingFlatItem));
            var railingIn4_3 = PlaceIn(constructionManager, ceilIn2_7, 4, railingFlatItem, GetConstructionTemplace(railingFlatItem));

            //Place walls inside second layer
            var glassWallIn0 = PlaceIn(constructionManager, wallDoorIn7, 0, windowGlassItem, GetConstructionTemplace(windowGlassItem));
            // Upper walls stand directly on ground-floor walls through their placer 0, mixing
            // glass walls with plain brick walls.
            var glassWallIn0_2 = PlaceIn(constructionManager, wallWithWindowIn5, 0, windowGlassItem, GetConstructionTemplace(windowGlassItem));
            var upperWallIn0 = PlaceIn(constructionManager, WallDoor4In5, 0, wallItem, GetConstructionTemplace(wallItem));
            var upperWallIn0_2 = PlaceIn(constructionManager, wallWindowIn5, 0, wallItem, GetConstructionTemplace(wallItem));
            var upperWallIn0_3 = PlaceIn(constructionManager, wallIn5, 0, wallItem, GetConstructionTemplace(wallItem));
            var upperWallIn0_4 = PlaceIn(constructionManager, wallWindowIn3, 0, wallItem, GetConstructionTemplace(wallItem));
            var glassWallIn0_3 = PlaceIn(constructionManager, wallIn7, 0, windowGlassItem, GetConstructionTemplace(windowGlassItem));
            var glassWallIn0_4 = PlaceIn(constructionManager, wallIn3, 0, windowGlassItem, GetConstructionTemplace(windowGlassItem));
            var glassWallIn0_5 = PlaceIn(constructionManager, wallIn4, 0, windowGlassItem, GetConstructionTemplace(windowGlassItem));
            var glassWallIn0_6 = PlaceIn(constructionManager, wallOut4Door, 0, windowGlassItem, GetConstructionTemplace(windowGlassItem));
            // The sliding glass door stands on the ground-floor door wall; its placer 2 later
            // carries a roof edge and then the glass roof.
            var glassDoorIn0 = PlaceIn(constructionManager, wallIn0_3, 0, doorGlassItem, GetConstructionTemplace(doorGlassItem));
            var glassWallIn0_7 = PlaceIn(constructionManager, wallOut7, 0, windowGlassItem, GetConstructionTemplace(windowGlassItem));

            //Place roof
            var roofCornerIn2 = PlaceIn(constructionManager, glassWallIn0, 2, cornerStairsItem, GetConstructionTemplace(cornerStairsItem));
            // Passing rotationCount 1 on these two corner pieces turns them once relative to the
            // other two, so they face differently.
            var roofCornerIn2_2 = PlaceIn(constructionManager, upperWallIn0, 2, cornerStairsItem, GetConstructionTemplace(cornerStairsItem), 1);
            var roofCornerIn2_3 = PlaceIn(constructionManager, glassWallIn0_3, 2, cornerStairsItem, GetConstructionTemplace(cornerStairsItem));
            var roofCornerIn2_4 = PlaceIn(constructionManager, glassWallIn0_5, 2, cornerStairsItem, GetConstructionTemplace(cornerStairsItem), 1);
            var roofEdgeIn2 = PlaceIn(constructionManager, glassWallIn0_2, 2, roofEdgeItem, GetConstructionTemplace(roofEdgeItem));
            var roofEdgeIn2_2 = PlaceIn(constructionManager, upperWallIn0_3, 2, roofEdgeItem, GetConstructionTemplace(roofEdgeItem));
            var roofEdgeIn2_3 = PlaceIn(constructionManager, glassWallIn0_4, 2, roofEdgeItem, GetConstructionTemplace(roofEdgeItem));
            var roofEdgeIn2_4 = PlaceIn(constructionManager, glassDoorIn0, 2, roofEdgeItem, GetConstructionTemplace(roofEdgeItem));
            // The glass roof hangs from placer 0 of the edge piece on the glass door, so it
            // requires that edge to have been placed.
            var roofGlassIn0 = PlaceIn(constructionManager, roofEdgeIn2_4, 0, roofGlassItem, GetConstructionTemplace(roofGlassItem));
           
            // Fittings are placed without templates; custom items go through CustomPartsPlacers
            // and return nothing, so none of these results are kept.
            PlaceIn(constructionManager, wallDoorIn7, 1, electricalSwitchItem);
            PlaceIn(constructionManager, wallWithWindowIn5, 1, electricalControlUnitItem);
            // One wall can host several custom parts on different placers: a window on 0, an RGB
            // lamp on 5, an exterior lamp on 7 and an interior lamp on 8.
            PlaceIn(constructionManager, WallDoor4In5, 0, windowItem);
            PlaceIn(constructionManager, WallDoor4In5, 7, houseExteriorLampl);
            PlaceIn(constructionManager, WallDoor4In5, 8, houseLampItem);
            PlaceIn(constructionManager, WallDoor4In5, 5, houseRGBlampItem);

            PlaceIn(constructionManager, wallIn5, 0, windowItem);
            PlaceIn(constructionManager, wallIn4, 0, windowItem);
            PlaceIn(constructionManager, wallOut7, 0, windowItem);
            
            PlaceIn(constructionManager, wallIn0_3, 0, doorItem);
            
            // Pictures share walls with other fittings on distinct placer indices, for example
            // placer 0 here while the switch used placer 1 of the same wall.
            PlaceIn(constructionManager, wallDoorIn7, 0, picture1Item);  
            PlaceIn(constructionManager, wallWithWindowIn5, 0, picture2Item);  
            PlaceIn(constructionManager, wallWindowIn5, 0, picture3Item);  
            PlaceIn(constructionManager, wallWindowIn5, 1, picture4Item);  
            PlaceIn(constructionManager, wallWindowIn3, 1, picture5Item);  
            PlaceIn(constructionManager, wallIn3, 1, picture6Item);  
            PlaceIn(constructionManager, wallIn3, 0, picture7Item);
            PlaceIn(constructionManager, wallOut4Door, 1, picture8Item); 
            PlaceIn(constructionManager, wallOut4Door, 0, picture9Item); 
           
            PlaceIn(constructionManager, foundationIn3_3_2_2_1_1_0_3, 0, electricalGeneratorItem);
            PlaceIn(constructionManager, foundationIn3_3_2_2_1_1_0_3, 1, fuelTankItem);
           
            // Kitchen cabinets are placed on the upper-floor walls that stand on the ground-floor
            // walls, using placer 1 or 0.
            PlaceIn(constructionManager, upperWallIn0, 1, cabinetUp1Item);
            PlaceIn(constructionManager, upperWallIn0_2, 1, cabinetUp2Item);
            PlaceIn(constructionManager, upperWallIn0_3, 0, cabinetUp3Item);
            PlaceIn(constructionManager, upperWallIn0_4, 0, cabinetUp4Item);
            
        }

        /// <summary>
        /// Attaches itemToPlace to the placer at placerIndex of placeIn and returns the new object,
        /// or null when nothing was placed. placeIn must not be null and placerIndex must be a
        /// valid index into the chosen placer list. Custom objects always return null even on
        /// success, so they can't be chained. A disabled collider returns null without a log, while
        /// a type mismatch logs a warning. The template argument is only used for structural parts.
        /// </summary>
        private ConstructionObject PlaceIn(ConstructionManager constructionManager, ConstructionObject placeIn,
            int placerIndex, ItemBase itemToPlace, ConstructionTemplate template = null , int rotationCount = 0)
        {
            // The custom flag picks both the placer list and the type name that CanPlaceHere
            // checks.
            if (itemToPlace.Construction.ConstructionCustomProperties.Initialized) //custom object
            {
                var placer = placeIn.CustomPartsPlacers[placerIndex];
                if (placer.CanPlaceHere(itemToPlace.Construction.ConstructionCustomProperties
                        .ConstructionTypeName))
                {
                    // Returning here skips the warning at the end, so a disabled placer fails
                    // silently.
                    if (placer.Collider.enabled == false)
                        return null;
                    placer.MainObject.PlaceCustomObject(itemToPlace, placer);
                    // Custom placement goes through the placer's owner object and produces no
                    // object to return.
                    return null;
                }
            }
            else
            {
                var placer = placeIn.PartPlacers[placerIndex];
                if (placer.CanPlaceHere(itemToPlace.Construction.ConstructionDetailProperties
                        .ConstructionTypeName))
                {
                    if (placer.Collider.enabled == false)
                        return null;
                    // Without a template the part is placed at angle 0.
                    var rotationangle = 0.0f;
                    if (template != null)
                    {
                        // The template is bound to this placer first so that rotating it and
                        // reading its yaw reflect how it would sit on that placer.
                        template.SetCurrentPlacer(placer);
                        // Each DoLocalRotate call turns the template one step; rotationCount 0
                        // keeps the facing from SetCurrentPlacer and ResetRotation.
                        for (var i = 0; i < rotationCount; i++)
                            template.DoLocalRotate();
                        // eulerAngles.y is the world yaw in degrees within 0 to 360, and it
                        // becomes the placement angle below.
                        rotationangle = template.CachedTransform.eulerAngles.y;
                        // The template is destroyed after one use, which is why every call site
                        // creates a fresh one with GetConstructionTemplace.
                        UnityEngine.Object.Destroy(template.gameObject);

                    }
                    var placedCeil =
                        constructionManager.PlaceConstructionObjectOnSelectedPlacer(placer,
                            itemToPlace, rotationangle);
                    return placedCeil;
                   

                }
            }
            
            
            // Reached only when CanPlaceHere rejects the item type; Names[0] requires the item to
            // have at least one name.
            Debug.LogWarning("Can't place "+itemToPlace.Names[0] + " in placer id = "+placerIndex);
            return null;

        }

        /// <summary>
        /// Produces a template only for items with detail properties; for any other item it returns
        /// null, which PlaceIn treats as angle 0.
        /// </summary>
        private ConstructionTemplate GetConstructionTemplace(ItemBase item)
        {
            if (item.Construction.ConstructionDetailProperties.Initialized)
            {
                var template =
                    AssetResourcesManager.InstantiateFromReference(item.PrefabsProperties.TemplatePrefab, null,
                        false);

                // The template prefab must carry a ConstructionTemplate component, and
                // ResetRotation gives it a known starting facing before PlaceIn applies any
                // rotation steps.
                var componenet = template.GetComponent<ConstructionTemplate>();
                componenet.ResetRotation();
                return componenet;
            }

            return null;
        }
    }
}
