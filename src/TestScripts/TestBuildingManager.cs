/*
 * Builds fixed test structures by fetching construction items by key from
 * FactoryManager.ItemBasePool and attaching them to placers on pieces that are already built.
 * StartTest builds two single houses, one brick and one wood, through BuildHouse, and then a
 * larger brick and glass house. Each structure starts from a foundation placed from an
 * instantiated template at a point whose y comes from the terrain. Every later piece goes through
 * PlaceIn, which takes a parent piece and a placer index, with a template from
 * GetConstructionTemplace when a yaw angle is needed. The calls must run in dependency order,
 * because each parent has to be returned by an earlier PlaceIn. BuildAllConstructions is a
 * coroutine with a different approach: it places queued items on the first free placer that
 * accepts them.
 */
using System.Collections;
using System.Collections.Generic;
using Models;
using Models.Items;
using Models.MapConstructions;
using UnityEngine;

namespace Controllers.MainManagers
{
    /// <summary>
    /// Derives from MonoBehaviour, which supplies the Destroy calls used on templates and lets
    /// BuildAllConstructions run as a coroutine, where its WaitForSeconds yields take effect.
    /// </summary>
    public class TestBuildingManager : MonoBehaviour    
    {
        /// <summary>
        /// Start point for BuildAllConstructions. Only x and z matter as set here, because y is
        /// overwritten with the terrain height on each run, and being a field, it keeps that height
        /// afterwards.
        /// </summary>
        private Vector3 _spawnPos = new Vector3(671f,0f, 712f);
        /// <summary>
        /// Seconds BuildAllConstructions waits after each successful placement; if all 51 queued
        /// keys are placed, the run takes at least 5.1 seconds.
        /// </summary>
        private float installDelay = 0.1f;

        /// <summary>
        /// Runs in one frame with no yields: the two BuildHouse calls run first, then the two-floor
        /// house. The houses differ only in material and in z, 80 against 100, so they stand 20
        /// units apart along z, and the third house starts at x 40.
        /// </summary>
        public void StartTest()
        {
            BuildHouse(true, new Vector3(18f, 0f, 80f));
            BuildHouse(false, new Vector3(18f, 0f, 100f));
            Build2FloorBrickGlassHouse();
        }
        
        /// <summary>
        /// Places a root wood foundation, then tries each queued key against every construction in
        /// turn and uses the first placer that accepts the item's type name and has its collider
        /// enabled. No placer index is given, so where a piece lands depends on the enumeration
        /// order of Constructions and their placers, and a later key may attach to a piece that an
        /// earlier key just placed.
        /// </summary>
        private IEnumerator BuildAllConstructions()
        {
            ConstructionManager constructionManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ConstructionManager;
            ItemBase foundationItem = FactoryManager.ItemBasePool.GetItem("wood_foundation");
            // The template is instantiated only to give the root foundation its position; no
            // rotation is taken from it.
            GameObject templateGo = AssetResourcesManager.InstantiateFromReference(foundationItem.PrefabsProperties.TemplatePrefab);
            // Sampling at the field's x and z puts the foundation on the ground, whatever y the
            // field held before.
            _spawnPos.y = Terrain.activeTerrain.SampleHeight(_spawnPos);
            templateGo.transform.position = _spawnPos;
            ConstructionObject mainFoundation = constructionManager.PlaceConstructionObjectFromTemplate(templateGo, foundationItem);

            // Keys are tried in list order, and each key can use only placers on pieces that exist
            // at that moment, so foundations are queued before walls, and walls before ceilings
            // and roofs; moving a key earlier can leave it with no accepting placer.
            List<string> installQueue = new List<string>();

            installQueue.Add("wood_foundation");

            installQueue.Add("wood_foundation");

            installQueue.Add("brick_foundation");
            installQueue.Add("brick_foundation");
            installQueue.Add("brick_foundation");

            installQueue.Add("wood_foundation_rounded");
            installQueue.Add("wood_foundation_rounded");

            installQueue.Add("brick_foundation_rounded");
            installQueue.Add("brick_foundation_rounded");

            installQueue.Add("brick_wall");
            installQueue.Add("brick_wall");

            installQueue.Add("wood_wall");
            installQueue.Add("wood_wall");

            installQueue.Add("wood_wall_rounded");

            installQueue.Add("glass_wall");
            installQueue.Add("glass_wall");
            installQueue.Add("glass_wall");

            installQueue.Add("brick_wall_window");
            installQueue.Add("wood_wall_window");
            installQueue.Add("wood_wall_window_rounded");

            installQueue.Add("brick_wall_door");
            installQueue.Add("wood_wall_door");
            installQueue.Add("sliding_glass_door");

            installQueue.Add("wood_ceiling");
            installQueue.Add("wood_ceiling");
            installQueue.Add("wood_ceiling");

            installQueue.Add("wood_ceiling_rounded");

            installQueue.Add("wood_stairs");
            installQueue.Add("wood_roof_edge");
            installQueue.Add("wood_roof_corner");
            installQueue.Add("wood_roof_corner_inner");

            installQueue.Add("wood_roof_flat");
            installQueue.Add("wood_roof_flat");
            installQueue.Add("wood_roof_rounded");
            installQueue.Add("wood_roof_triangle");
            installQueue.Add("wood_roof_triangle");

            installQueue.Add("glass_roof_flat");

            installQueue.Add("wood_wall_half");
            installQueue.Add("wood_wall_half");
            installQueue.Add("brick_wall_half");

            installQueue.Add("wood_foundation_stairs");
            installQueue.Add("wood_foundation_stairs_triangle");
            installQueue.Add("brick_foundation_stairs_triangle");

            installQueue.Add("wood_railing_flat");
            installQueue.Add("wood_railing_rounded");

            installQueue.Add("elevator_foundation");
            installQueue.Add("elevator_shaft");
            installQueue.Add("elevator_shaft");
            installQueue.Add("elevator_shaft");

            installQueue.Add("wood_garage_ramp");
            installQueue.Add("wood_garage_wall_door");

            foreach (string itemName in installQueue)
            {
                ItemBase constructionItem = FactoryManager.ItemBasePool.GetItem(itemName);
                // Set when this key finds a placer; it ends the search over constructions and
                // decides whether the error below is logged.
                bool itemwaPlaced = false;
                foreach (var construction in constructionManager.Constructions)
                {
                    // The branch depends only on the item, not on the construction being checked:
                    // custom items use CustomPartsPlacers and the owning object's
                    // PlaceCustomObject, and other items use PartPlacers and the construction
                    // manager, the same split as in PlaceIn.
                    if (constructionItem.Construction.ConstructionCustomProperties.Initialized)
                    {
                        foreach (var placer in construction.CustomPartsPlacers)
                        {
                            // Both conditions must hold; a placer that fails either one is skipped
                            // silently and the search moves to the next placer.
                            if (placer.CanPlaceHere(constructionItem.Construction.ConstructionCustomProperties.ConstructionTypeName)&& placer.Collider.enabled)
                            {
                                placer.MainObject.PlaceCustomObject(constructionItem, placer);
                                // The pause comes after the placement, so each piece appears and
                                // then the coroutine waits installDelay before the next key is
                                // tried.
                                yield return new WaitForSeconds(installDelay);
                                itemwaPlaced = true;
                                // Leaves the placer loop; the itemwaPlaced check below then leaves
                                // the construction loop, so each key is placed at most once.
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (var placer in construction.PartPlacers)
                        {
                            if (placer.CanPlaceHere(constructionItem.Construction.ConstructionDetailProperties.ConstructionTypeName) && placer.Collider.enabled)
                            {
                                // No yaw argument is passed, unlike PlaceIn, which can supply one
                                // from a rotated template.
                                ConstructionObject placedCeil = constructionManager.PlaceConstructionObjectOnSelectedPlacer(placer, constructionItem);
                                yield return new WaitForSeconds(installDelay);
                                itemwaPlaced = true;
                                break;
                            }
                        }
                    }
                    
                    if (itemwaPlaced) break;
                }

                // A key that no placer on any construction accepted is logged as an error and
                // skipped, and the queue continues with the next key.
                if (!itemwaPlaced) Debug.LogError("Can't place " + itemName);
            }
        }

        /// <summary>
        /// Builds one house by wiring each piece to a named parent and a placer index on that
        /// parent, so the order of statements is also the order of dependencies. useBrick swaps
        /// only the foundation, wall, door wall and window wall keys; rounded pieces, ceilings,
        /// roofs, stairs, window and door use the same wood keys in both modes.
        /// </summary>
        private void BuildHouse(bool useBrick, Vector3 startPoint)
        {
            ConstructionManager constructionManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ConstructionManager;
            ItemBase foundationItem = FactoryManager.ItemBasePool.GetItem(useBrick?"brick_foundation":"wood_foundation");
            ItemBase foundationRoundedItem = FactoryManager.ItemBasePool.GetItem(useBrick ? "brick_foundation_rounded" : "wood_foundation_rounded");
            ItemBase wallItem = FactoryManager.ItemBasePool.GetItem(useBrick ? "brick_wall" : "wood_wall");
            ItemBase wallDoorItem = FactoryManager.ItemBasePool.GetItem(useBrick ? "brick_wall_door" : "wood_wall_door");
            ItemBase wallWindowItem = FactoryManager.ItemBasePool.GetItem(useBrick ? "brick_wall_window" : "wood_wall_window");
            ItemBase wallWindowRoundedItem = FactoryManager.ItemBasePool.GetItem("wood_wall_window_rounded");
            ItemBase wallRoundedItem = FactoryManager.ItemBasePool.GetItem("wood_wall_rounded");
            ItemBase ceilingItem = FactoryManager.ItemBasePool.GetItem("wood_ceiling");
            ItemBase ceilingRoundedItem = FactoryManager.ItemBasePool.GetItem("wood_ceiling_rounded");
            ItemBase roofEdgeItem = FactoryManager.ItemBasePool.GetItem("wood_roof_edge");
            ItemBase roofRoundedItem = FactoryManager.ItemBasePool.GetItem("wood_roof_rounded");
            ItemBase roofFlatItem = FactoryManager.ItemBasePool.GetItem("wood_roof_flat");
            ItemBase stairsItem = FactoryManager.ItemBasePool.GetItem("wood_stairs");
            ItemBase windowItem = FactoryManager.ItemBasePool.GetItem("wood_window");
            ItemBase doorItem = FactoryManager.ItemBasePool.GetItem("wood_door");
            // startPoint is a Vector3 passed by value, so setting its y to the terrain height here
            // does not change the caller's vector.
            startPoint.y = Terrain.activeTerrain.SampleHeight(startPoint);
            // GetConstructionTemplace resets the template's rotation, so the root foundation is
            // placed from an unrotated template at startPoint, and that template is destroyed once
            // the placement is made.
            ConstructionTemplate foundationTemplate = GetConstructionTemplace(foundationItem);
            foundationTemplate.CachedTransform.position = startPoint;
            ConstructionObject foundationFirstFloor = constructionManager.PlaceConstructionObjectFromTemplate(foundationTemplate.gameObject, foundationItem);
            Destroy(foundationTemplate.gameObject);
            // From here on, each PlaceIn gets a freshly made template, because PlaceIn destroys
            // the template after reading its yaw. The index selects from the parent's PartPlacers,
            // or from CustomPartsPlacers for custom items.
            ConstructionObject secondFoundation = PlaceIn(constructionManager, foundationFirstFloor, 0, foundationRoundedItem, GetConstructionTemplace(foundationRoundedItem));
            // rotationCount 1 turns the template once with DoLocalRotate before its yaw is read,
            // while the neighbouring rounded foundation uses the default of 0 turns.
            ConstructionObject foundationThirdFloor = PlaceIn(constructionManager, foundationFirstFloor, 2, foundationRoundedItem, GetConstructionTemplace(foundationRoundedItem), 1);
            ConstructionObject fourthFoundation = PlaceIn(constructionManager, foundationFirstFloor, 3, foundationItem, GetConstructionTemplace(foundationItem));
            // fourthFoundation is parent to three more foundations on placers 0, 2 and 3, and
            // later to the stairs, so it must be placed before all of them.
            ConstructionObject fifthFoundation = PlaceIn(constructionManager, fourthFoundation, 0, foundationItem, GetConstructionTemplace(foundationItem));
            ConstructionObject seventhFoundation = PlaceIn(constructionManager, fourthFoundation, 2, foundationItem, GetConstructionTemplace(foundationItem));
            ConstructionObject eighthFoundation = PlaceIn(constructionManager, fourthFoundation, 3, foundationItem, GetConstructionTemplace(foundationItem));
            ConstructionObject foundationRounded10 = PlaceIn(constructionManager, eighthFoundation, 0, foundationRoundedItem, GetConstructionTemplace(foundationRoundedItem),1);
            ConstructionObject foundationRounded11 = PlaceIn(constructionManager, eighthFoundation, 2, foundationRoundedItem, GetConstructionTemplace(foundationRoundedItem));

            // Walls attach to foundation placers, and one foundation can carry several pieces:
            // foundationFirstFloor is used with indices 0, 2, 3 and 4.
            ConstructionObject wall12 = PlaceIn(constructionManager, foundationFirstFloor, 4, wallItem, GetConstructionTemplace(wallItem));
            ConstructionObject wallRouned = PlaceIn(constructionManager, secondFoundation, 2, wallWindowRoundedItem, GetConstructionTemplace(wallWindowRoundedItem));
            ConstructionObject windowWall14 = PlaceIn(constructionManager, fifthFoundation, 6, wallWindowItem, GetConstructionTemplace(wallWindowItem));
            ConstructionObject wallRoundedWall16 = PlaceIn(constructionManager, foundationRounded10, 2, wallRoundedItem, GetConstructionTemplace(wallRoundedItem));
            ConstructionObject wall17 = PlaceIn(constructionManager, eighthFoundation, 5, wallItem, GetConstructionTemplace(wallItem));
            ConstructionObject windowWallRourded = PlaceIn(constructionManager, foundationRounded11, 2, wallWindowRoundedItem, GetConstructionTemplace(wallWindowRoundedItem));
            ConstructionObject winndowWall19 = PlaceIn(constructionManager, seventhFoundation, 7, wallDoorItem, GetConstructionTemplace(wallDoorItem));
            ConstructionObject wallRounedBack = PlaceIn(constructionManager, foundationThirdFloor, 2, wallRoundedItem, GetConstructionTemplace(wallRoundedItem));
            ConstructionObject stair = PlaceIn(constructionManager, fourthFoundation, 8, stairsItem, GetConstructionTemplace(stairsItem));

            // Ceilings hang from walls, and some from other ceilings, as ceilingRounded24 does
            // from ceiling23. If a wall came back null, the PlaceIn here would throw a
            // NullReferenceException when it reads the parent's PartPlacers.
            ConstructionObject ceiling21 = PlaceIn(constructionManager, wall12, 2, ceilingItem, GetConstructionTemplace(ceilingItem));
            ConstructionObject ceilingRounded22 = PlaceIn(constructionManager, wallRouned, 1, ceilingRoundedItem, GetConstructionTemplace(ceilingRoundedItem));
            ConstructionObject ceiling23 = PlaceIn(constructionManager, windowWall14, 2, ceilingItem, GetConstructionTemplace(ceilingItem));
            ConstructionObject ceilingRounded24 = PlaceIn(constructionManager, ceiling23, 0, ceilingRoundedItem, GetConstructionTemplace(ceilingRoundedItem));
            ConstructionObject ceiling25 = PlaceIn(constructionManager, ceilingRounded24, 1, ceilingItem, GetConstructionTemplace(ceilingItem));
            ConstructionObject ceilingRounded26 = PlaceIn(constructionManager, ceiling25, 3, ceilingRoundedItem, GetConstructionTemplace(ceilingRoundedItem));
            ConstructionObject cellingZ = PlaceIn(constructionManager, winndowWall19, 2, ceilingItem, GetConstructionTemplace(ceilingItem));
            ConstructionObject cellingRounded28 = PlaceIn(constructionManager, wallRounedBack, 0, ceilingRoundedItem, GetConstructionTemplace(ceilingRoundedItem));

            // Upper walls stand on ceiling placers or stack directly on lower walls, as wall33
            // does on placer 0 of wall17.
            ConstructionObject wall29 = PlaceIn(constructionManager, ceiling21, 4, wallItem, GetConstructionTemplace(wallItem));
            ConstructionObject wallRoundedWall30 = PlaceIn(constructionManager, ceilingRounded22, 4, wallRoundedItem, GetConstructionTemplace(wallRoundedItem));
            ConstructionObject wall31 = PlaceIn(constructionManager, ceiling23, 4, wallItem, GetConstructionTemplace(wallItem));
            ConstructionObject windowWall32 = PlaceIn(constructionManager, ceilingRounded24, 4, wallWindowRoundedItem, GetConstructionTemplace(wallWindowRoundedItem));
            ConstructionObject wall33 = PlaceIn(constructionManager, wall17, 0, wallItem, GetConstructionTemplace(wallItem));
            ConstructionObject wallRounded34 = PlaceIn(constructionManager, windowWallRourded, 0, wallRoundedItem, GetConstructionTemplace(wallRoundedItem));
            ConstructionObject windowWall35 = PlaceIn(constructionManager, winndowWall19, 0, wallWindowItem, GetConstructionTemplace(wallWindowItem));
            ConstructionObject wallRounded36 = PlaceIn(constructionManager, wallRounedBack, 1, wallWindowRoundedItem, GetConstructionTemplace(wallWindowRoundedItem));

            // Roof pieces sit on the upper walls or on each other; roofFlat45 needs roofEdge37, so
            // the flat roof is the last structural piece.
            ConstructionObject roofEdge37 = PlaceIn(constructionManager, wall29, 2, roofEdgeItem, GetConstructionTemplace(roofEdgeItem));
            ConstructionObject roofRounded38 = PlaceIn(constructionManager, wallRoundedWall30, 0, roofRoundedItem, GetConstructionTemplace(roofRoundedItem));
            ConstructionObject roofEdge39 = PlaceIn(constructionManager, roofRounded38, 0, roofEdgeItem, GetConstructionTemplace(roofEdgeItem));
            ConstructionObject roofRounded40 = PlaceIn(constructionManager, windowWall32, 1, roofRoundedItem, GetConstructionTemplace(roofRoundedItem));
            ConstructionObject roofEdge41 = PlaceIn(constructionManager, roofRounded40, 0, roofEdgeItem, GetConstructionTemplace(roofEdgeItem));
            ConstructionObject roofRounded42 = PlaceIn(constructionManager, wallRounded34, 0, roofRoundedItem, GetConstructionTemplace(roofRoundedItem));
            ConstructionObject roofEdge43 = PlaceIn(constructionManager, windowWall35, 2, roofEdgeItem, GetConstructionTemplace(roofEdgeItem));
            ConstructionObject roofRounded44 = PlaceIn(constructionManager, wallRounded36, 1, roofRoundedItem, GetConstructionTemplace(roofRoundedItem));
            ConstructionObject roofFlat45 = PlaceIn(constructionManager, roofEdge37, 0, roofFlatItem, GetConstructionTemplace(roofFlatItem));

            // These items are placed without a template, so their yaw is 0. If they are custom
            // items, PlaceIn returns null even after placing them, so these variables cannot show
            // whether placement worked.
            ConstructionObject doorOnFloor0 = PlaceIn(constructionManager, windowWall14, 0, windowItem);
            ConstructionObject doorOnFloor7 = PlaceIn(constructionManager, winndowWall19, 0, doorItem);
            ConstructionObject windows47 = PlaceIn(constructionManager, windowWall35, 0, windowItem);

        }

        /// <summary>
        /// Builds a larger brick house with glass walls, railings, a generator and furnishings at
        /// the fixed point (40, 0, 80). Several variables reuse names from BuildHouse but hold
        /// other keys: windowWall14 holds brick_wall_door, wall17 holds brick_wall_window and
        /// windowWall35 holds glass_wall, so read the key rather than the name.
        /// </summary>
        private void Build2FloorBrickGlassHouse()
        {
            Vector3 startPoint = new Vector3(40, 0, 80);
            ConstructionManager constructionManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ConstructionManager;
            ItemBase foundationItem = FactoryManager.ItemBasePool.GetItem("brick_foundation");

            ItemBase wall12 = FactoryManager.ItemBasePool.GetItem("brick_wall");
            ItemBase windowWall14 = FactoryManager.ItemBasePool.GetItem("brick_wall_door");
            ItemBase wall17 = FactoryManager.ItemBasePool.GetItem("brick_wall_window");

            ItemBase ceiling21 = FactoryManager.ItemBasePool.GetItem("wood_ceiling");

            ItemBase stair = FactoryManager.ItemBasePool.GetItem("wood_stairs");

            ItemBase windowWall35 = FactoryManager.ItemBasePool.GetItem("glass_wall");

            ItemBase doorOnFloor0 = FactoryManager.ItemBasePool.GetItem("sliding_glass_door");

            ItemBase roofEdge37 = FactoryManager.ItemBasePool.GetItem("wood_roof_edge");

            ItemBase railing = FactoryManager.ItemBasePool.GetItem("wood_railing_flat");
            ItemBase roofFlat45 = FactoryManager.ItemBasePool.GetItem("glass_roof_flat");

            ItemBase roofCorner49 = FactoryManager.ItemBasePool.GetItem("wood_roof_corner");

            ItemBase electricalManager = FactoryManager.ItemBasePool.GetItem("electrical_control_unit");
            ItemBase electricalSwitch = FactoryManager.ItemBasePool.GetItem("electrical_switch");
            ItemBase electroGenerator = FactoryManager.ItemBasePool.GetItem("electrical_generator");
            ItemBase fuelTank = FactoryManager.ItemBasePool.GetItem("fuel_tank");
            ItemBase lampInterior = FactoryManager.ItemBasePool.GetItem("lamp_interior_1");
            ItemBase rgbInterior = FactoryManager.ItemBasePool.GetItem("lamp_interior_rgb_1");
            ItemBase lampExterior = FactoryManager.ItemBasePool.GetItem("lamp_exterior_1");

            ItemBase windowItem = FactoryManager.ItemBasePool.GetItem("wood_window");
            ItemBase doorItem = FactoryManager.ItemBasePool.GetItem("wood_door");
            ItemBase mural1 = FactoryManager.ItemBasePool.GetItem("wall_picture_1");
            ItemBase mural2 = FactoryManager.ItemBasePool.GetItem("wall_picture_2");
            ItemBase mural3 = FactoryManager.ItemBasePool.GetItem("wall_picture_3");
            ItemBase mural4 = FactoryManager.ItemBasePool.GetItem("wall_picture_4");
            ItemBase mural5 = FactoryManager.ItemBasePool.GetItem("wall_picture_5");
            ItemBase mural6 = FactoryManager.ItemBasePool.GetItem("wall_picture_6");
            ItemBase mural7 = FactoryManager.ItemBasePool.GetItem("wall_picture_7");
            ItemBase mural8 = FactoryManager.ItemBasePool.GetItem("wall_picture_8");
            ItemBase mural9 = FactoryManager.ItemBasePool.GetItem("wall_picture_9");
            ItemBase kitchen = FactoryManager.ItemBasePool.GetItem("kitchen_cabinet_up_1");
            ItemBase kitchen1 = FactoryManager.ItemBasePool.GetItem("kitchen_cabinet_up_2");
            ItemBase kitchen2 = FactoryManager.ItemBasePool.GetItem("kitchen_cabinet_up_3");
            ItemBase kicthen3 = FactoryManager.ItemBasePool.GetItem("kitchen_cabinet_up_4");

            // Unlike BuildHouse, the root template is instantiated directly, so ResetRotation is
            // not called on it; it is destroyed once the foundation has been placed from it.
            GameObject templateGo = AssetResourcesManager.InstantiateFromReference(foundationItem.PrefabsProperties.TemplatePrefab);
            startPoint.y = Terrain.activeTerrain.SampleHeight(startPoint);
            templateGo.transform.position = startPoint;
            ConstructionObject foundationFirstFloor = constructionManager.PlaceConstructionObjectFromTemplate(templateGo, foundationItem);
            Destroy(templateGo);

            // Each of the eight foundations attaches to the one placed just before it, through
            // placers 3, 3, 2, 2, 1, 1, 0 and 3 in turn, so every link in the chain depends on all
            // the earlier ones.
            ConstructionObject foundations1 = PlaceIn(constructionManager, foundationFirstFloor, 3, foundationItem, GetConstructionTemplace(foundationItem));
            ConstructionObject foundations2 = PlaceIn(constructionManager, foundations1, 3, foundationItem, GetConstructionTemplace(foundationItem));
            ConstructionObject foundations3 = PlaceIn(constructionManager, foundations2, 2, foundationItem, GetConstructionTemplace(foundationItem));
            ConstructionObject foundations4 = PlaceIn(constructionManager, foundations3, 2, foundationItem, GetConstructionTemplace(foundationItem));
            ConstructionObject foundations5 = PlaceIn(constructionManager, foundations4, 1, foundationItem, GetConstructionTemplace(foundationItem));
            ConstructionObject foundations6 = PlaceIn(constructionManager, foundations5, 1, foundationItem, GetConstructionTemplace(foundationItem));
            ConstructionObject foundations7 = PlaceIn(constructionManager, foundations6, 0, foundationItem, GetConstructionTemplace(foundationItem));
            ConstructionObject foundations8 = PlaceIn(constructionManager, foundations7, 3, foundationItem, GetConstructionTemplace(foundationItem));

            // Ground-floor walls use foundation placers 4 to 7; foundations2, foundations4 and
            // foundations6 each carry two walls on different indices.
            ConstructionObject wall909 = PlaceIn(constructionManager, foundationFirstFloor, 6, wall12, GetConstructionTemplace(wall12));
            ConstructionObject wall91 = PlaceIn(constructionManager, foundations1, 6, wall12, GetConstructionTemplace(wall12));
            ConstructionObject windowWall910 = PlaceIn(constructionManager, foundations2, 6, wall17, GetConstructionTemplace(wall17));
            ConstructionObject wall92 = PlaceIn(constructionManager, foundations2, 5, wall12, GetConstructionTemplace(wall12));
            ConstructionObject wall93 = PlaceIn(constructionManager, foundations3, 5, wall17, GetConstructionTemplace(wall17));
            ConstructionObject wall94 = PlaceIn(constructionManager, foundations4, 5, wall12, GetConstructionTemplace(wall12));
            ConstructionObject wall95 = PlaceIn(constructionManager, foundations4, 7, wall12, GetConstructionTemplace(wall12));
            ConstructionObject wall96 = PlaceIn(constructionManager, foundations5, 7, wall12, GetConstructionTemplace(wall12));
            ConstructionObject windowWall97 = PlaceIn(constructionManager, foundations6, 7, wall17, GetConstructionTemplace(wall17));
            ConstructionObject wall911 = PlaceIn(constructionManager, foundations6, 4, wall12, GetConstructionTemplace(wall12));
            ConstructionObject doorWall98 = PlaceIn(constructionManager, foundations7, 4, windowWall14, GetConstructionTemplace(windowWall14));
            ConstructionObject windowWall912 = PlaceIn(constructionManager, foundationFirstFloor, 4, wall17, GetConstructionTemplace(wall17));

            // Stairs use placer 8 of a foundation, as in BuildHouse, where they go on placer 8 of
            // fourthFoundation.
            ConstructionObject stair99 = PlaceIn(constructionManager, foundations4, 8, stair, GetConstructionTemplace(stair));

            // Second-floor ceilings sit on placer 2 of ground-floor walls, and the last four
            // extend from ceilings already placed, so ceiling923 and ceiling926 must exist before
            // them.
            ConstructionObject ceiling919 = PlaceIn(constructionManager, wall909, 2, ceiling21, GetConstructionTemplace(ceiling21));
            ConstructionObject ceiling920 = PlaceIn(constructionManager, wall91, 2, ceiling21, GetConstructionTemplace(ceiling21));
            ConstructionObject ceiling921 = PlaceIn(constructionManager, windowWall910, 2, ceiling21, GetConstructionTemplace(ceiling21));
            ConstructionObject ceiling922 = PlaceIn(constructionManager, wall93, 2, ceiling21, GetConstructionTemplace(ceiling21));
            ConstructionObject ceiling923 = PlaceIn(constructionManager, wall96, 2, ceiling21, GetConstructionTemplace(ceiling21));
            ConstructionObject ceiling924 = PlaceIn(constructionManager, windowWall97, 2, ceiling21, GetConstructionTemplace(ceiling21));
            ConstructionObject ceiling925 = PlaceIn(constructionManager, doorWall98, 2, ceiling21, GetConstructionTemplace(ceiling21));
            ConstructionObject ceiling926 = PlaceIn(constructionManager, windowWall912, 2, ceiling21, GetConstructionTemplace(ceiling21));
            ConstructionObject ceiling927 = PlaceIn(constructionManager, ceiling923, 3, ceiling21, GetConstructionTemplace(ceiling21));
            ConstructionObject ceiling928 = PlaceIn(constructionManager, ceiling926, 1, ceiling21, GetConstructionTemplace(ceiling21));
            ConstructionObject ceiling929 = PlaceIn(constructionManager, ceiling928, 2, ceiling21, GetConstructionTemplace(ceiling21));
            ConstructionObject ceiling930 = PlaceIn(constructionManager, ceiling929, 2, ceiling21, GetConstructionTemplace(ceiling21));

            // Railings go on ceiling placers 4, 6 and 7, and ceiling928 and ceiling930 each carry
            // two.
            ConstructionObject railing931 = PlaceIn(constructionManager, ceiling928, 6, railing, GetConstructionTemplace(railing));
            ConstructionObject railing932 = PlaceIn(constructionManager, ceiling930, 7, railing, GetConstructionTemplace(railing));
            ConstructionObject railing933 = PlaceIn(constructionManager, ceiling928, 4, railing, GetConstructionTemplace(railing));
            ConstructionObject railing934 = PlaceIn(constructionManager, ceiling929, 4, railing, GetConstructionTemplace(railing));
            ConstructionObject railing935 = PlaceIn(constructionManager, ceiling930, 4, railing, GetConstructionTemplace(railing));

            // Upper walls stack on placer 0 of the walls below, mixing glass_wall, brick_wall and
            // one sliding_glass_door; the kitchen cabinets and roof pieces attach to these later.
            ConstructionObject glassWall936 = PlaceIn(constructionManager, wall909, 0, windowWall35, GetConstructionTemplace(windowWall35));
            ConstructionObject glassWall937 = PlaceIn(constructionManager, wall91, 0, windowWall35, GetConstructionTemplace(windowWall35));
            ConstructionObject wall938 = PlaceIn(constructionManager, windowWall910, 0, wall12, GetConstructionTemplace(wall12));
            ConstructionObject wall939 = PlaceIn(constructionManager, wall92, 0, wall12, GetConstructionTemplace(wall12));
            ConstructionObject wall940 = PlaceIn(constructionManager, wall93, 0, wall12, GetConstructionTemplace(wall12));
            ConstructionObject wall941 = PlaceIn(constructionManager, wall94, 0, wall12, GetConstructionTemplace(wall12));
            ConstructionObject glassWall942 = PlaceIn(constructionManager, wall95, 0, windowWall35, GetConstructionTemplace(windowWall35));
            ConstructionObject glassWall943 = PlaceIn(constructionManager, wall96, 0, windowWall35, GetConstructionTemplace(windowWall35));
            ConstructionObject glassWall944 = PlaceIn(constructionManager, windowWall97, 0, windowWall35, GetConstructionTemplace(windowWall35));
            ConstructionObject glassWall945 = PlaceIn(constructionManager, wall911, 0, windowWall35, GetConstructionTemplace(windowWall35));
            ConstructionObject slidingDoor946 = PlaceIn(constructionManager, doorWall98, 0, doorOnFloor0, GetConstructionTemplace(doorOnFloor0));
            ConstructionObject glassWall947 = PlaceIn(constructionManager, windowWall912, 0, windowWall35, GetConstructionTemplace(windowWall35));

            // Corner roofs alternate between the default rotation and one DoLocalRotate turn, and
            // roofFlat956 sits on roofEdge955 once that edge has been placed.
            ConstructionObject roofCorner948 = PlaceIn(constructionManager, glassWall936, 2, roofCorner49, GetConstructionTemplace(roofCorner49));
            ConstructionObject roofCorner949 = PlaceIn(constructionManager, wall938, 2, roofCorner49, GetConstructionTemplace(roofCorner49), 1);
            ConstructionObject roofCorner950 = PlaceIn(constructionManager, glassWall942, 2, roofCorner49, GetConstructionTemplace(roofCorner49));
            ConstructionObject roofCorner951 = PlaceIn(constructionManager, glassWall944, 2, roofCorner49, GetConstructionTemplace(roofCorner49), 1);
            ConstructionObject roofEdge952 = PlaceIn(constructionManager, glassWall937, 2, roofEdge37, GetConstructionTemplace(roofEdge37));
            ConstructionObject roofEdge953 = PlaceIn(constructionManager, wall940, 2, roofEdge37, GetConstructionTemplace(roofEdge37));
            ConstructionObject roofEdge954 = PlaceIn(constructionManager, glassWall943, 2, roofEdge37, GetConstructionTemplace(roofEdge37));
            ConstructionObject roofEdge955 = PlaceIn(constructionManager, slidingDoor946, 2, roofEdge37, GetConstructionTemplace(roofEdge37));
            ConstructionObject roofFlat956 = PlaceIn(constructionManager, roofEdge955, 0, roofFlat45, GetConstructionTemplace(roofFlat45));

            // Fittings are placed without templates, and their results are discarded.
            // windowWall910 takes a window, an exterior lamp, an interior lamp and an RGB lamp on
            // four different placer indices.
            PlaceIn(constructionManager, wall909, 1, electricalSwitch);
            PlaceIn(constructionManager, wall91, 1, electricalManager);
            PlaceIn(constructionManager, windowWall910, 0, windowItem);
            PlaceIn(constructionManager, windowWall910, 7, lampExterior);
            PlaceIn(constructionManager, windowWall910, 8, lampInterior);
            PlaceIn(constructionManager, windowWall910, 5, rgbInterior);
            PlaceIn(constructionManager, wall93, 0, windowItem);
            PlaceIn(constructionManager, windowWall97, 0, windowItem);
            PlaceIn(constructionManager, windowWall912, 0, windowItem);
            PlaceIn(constructionManager, doorWall98, 0, doorItem);

            // Wall pictures use indices 0 and 1 of ground-floor walls; wall92, wall96 and wall911
            // each take two.
            PlaceIn(constructionManager, wall909, 0, mural1);
            PlaceIn(constructionManager, wall91, 0, mural2);
            PlaceIn(constructionManager, wall92, 0, mural3);
            PlaceIn(constructionManager, wall92, 1, mural4);
            PlaceIn(constructionManager, wall94, 1, mural5);
            PlaceIn(constructionManager, wall96, 1, mural6);
            PlaceIn(constructionManager, wall96, 0, mural7);
            PlaceIn(constructionManager, wall911, 1, mural8);
            PlaceIn(constructionManager, wall911, 0, mural9);

            // Generator and fuel tank go on the last foundation in the chain, so they depend on
            // every link of it.
            PlaceIn(constructionManager, foundations8, 0, electroGenerator);
            PlaceIn(constructionManager, foundations8, 1, fuelTank);

            // Kitchen cabinets attach to the upper-floor walls, which exist only after the
            // stacking step above.
            PlaceIn(constructionManager, wall938, 1, kitchen);
            PlaceIn(constructionManager, wall939, 1, kitchen1);
            PlaceIn(constructionManager, wall940, 0, kitchen2);
            PlaceIn(constructionManager, wall941, 0, kicthen3);
        }

        /// <summary>
        /// Places itemToPlace on placer placerIndex of placeIn and returns the new
        /// ConstructionObject, or null. Custom items use CustomPartsPlacers and return null even
        /// when they are placed; other items use PartPlacers and the construction manager. A
        /// rejected placement logs a warning and returns null, and callers continue anyway.
        /// </summary>
        private ConstructionObject PlaceIn(ConstructionManager constructionManager, ConstructionObject placeIn, int placerIndex, ItemBase itemToPlace, ConstructionTemplate template = null, int rotationCount = 0)
        {
            // The item's custom flag, not the placer, chooses which placer list the index refers
            // to, so the same index can mean different placers for different items on one parent.
            if (itemToPlace.Construction.ConstructionCustomProperties.Initialized)
            {
                ConstructionCustomPartPlacer customPlacer = placeIn.CustomPartsPlacers[placerIndex];
                if (customPlacer.CanPlaceHere(itemToPlace.Construction.ConstructionCustomProperties.ConstructionTypeName) && customPlacer.Collider.enabled)
                {
                    customPlacer.MainObject.PlaceCustomObject(itemToPlace, customPlacer);
                    return null;
                }
            }
            else
            {
                ConstructionPartPlacer placer = placeIn.PartPlacers[placerIndex];
                if (placer.CanPlaceHere(itemToPlace.Construction.ConstructionDetailProperties.ConstructionTypeName) && placer.Collider.enabled)
                {
                    // A yaw of 0 is used when no template is given, which is how windows, doors,
                    // lamps and other fittings in this file are placed.
                    float y = 0;
                    if (template != null)
                    {
                        // SetCurrentPlacer runs before any turn, so the rotations apply to the
                        // template as set for this placer; rotationCount 1 gives one DoLocalRotate
                        // and 0 gives none.
                        template.SetCurrentPlacer(placer);
                        for (int i = 0; i < rotationCount; i++)
                        {
                            template.DoLocalRotate();
                        }
                        // Only the world yaw is passed on to the manager; the template's position
                        // and other angles are not used.
                        y = template.CachedTransform.eulerAngles.y;
                        // The template is destroyed as soon as its yaw is read, so every call
                        // needs its own GetConstructionTemplace result.
                        Destroy(template.gameObject);
                    }
                    ConstructionObject placed = constructionManager.PlaceConstructionObjectOnSelectedPlacer(placer, itemToPlace, y);
                    return placed;
                }
            }
            
            // Reached when the placer rejects the type name or its collider is disabled, on either
            // branch; Names[0] requires the item to have at least one name.
            Debug.LogWarning("Can't place "+itemToPlace.Names[0]+" in placer id = "+placerIndex);
            return null;
        }

        /// <summary>
        /// Returns a new template with its rotation reset when the item's detail properties are
        /// initialized, and null otherwise, which PlaceIn treats as a yaw of 0. The caller owns the
        /// returned GameObject; PlaceIn destroys it after reading its yaw.
        /// </summary>
        private ConstructionTemplate GetConstructionTemplace(ItemBase item)
        {
            if (item.Construction.ConstructionDetailProperties.Initialized)
            {
                GameObject go = AssetResourcesManager.InstantiateFromReference(item.PrefabsProperties.TemplatePrefab);
                ConstructionTemplate template = go.GetComponent<ConstructionTemplate>();
                template.ResetRotation();
                return template;
            }
            return null;
        }
    }
}
