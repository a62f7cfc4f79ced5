/*
 * Reads the optional "construction_detail_properties" block of an item JSON. It holds a
 * construction type, kept both as raw text and as a ConstructionObjectType enum, and an optional
 * list of 3D positions. NameToConstructionObjectType does the text-to-enum mapping and is public
 * and static so other code can reuse it. Initialized is true whenever the block exists, even if
 * the type text is unrecognised or no positions are given.
 */
using System.Collections.Generic;
using Models.Base;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.Items
{
    public class ItemPropertiesConstructionDetail
    {
        public ItemPropertiesConstructionDetail(JSONObject itemJson)
        {
            Initialized = false;
            if (itemJson.HasField("construction_detail_properties"))
            {
                JSONObject json = itemJson["construction_detail_properties"];
                ConstructionTypeName = MyJsonHelper.GetStringField(json, "construction_type", string.Empty);
                // The raw name is kept in ConstructionTypeName next to the mapped enum, so an
                // unrecognised name can still be inspected after it maps to
                // ConstructionObjectType.None.
                ConstructionType = NameToConstructionObjectType(ConstructionTypeName);
                // Positions is created only inside this branch. When the block has no "positions"
                // key it stays null rather than empty, so callers must check it for null.
                if (json.HasField("positions"))
                {
                    Positions = new List<Vector3>();
                    List<JSONObject> list = json["positions"].list;
                    foreach (JSONObject jsonObj in list)
                    {
                        // Each entry is read as an array whose elements 0, 1 and 2 give x, y and z
                        // through their float value f. For example, the entry [1, 0.5, -2] becomes
                        // Vector3(1, 0.5, -2). Any further elements are not read.
                        Vector3 position = new Vector3(jsonObj[0].f, jsonObj[1].f, jsonObj[2].f);
                        Positions.Add(position);
                    }
                }

                Initialized = true;
            }
        }

        public ConstructionObjectType ConstructionType { get; private set; }
        public string ConstructionTypeName { get; private set; }
        public List<Vector3> Positions { get; private set; }
        public bool Initialized { get; private set; }

        /// <summary>
        /// Compares the exact, case-sensitive text against each known name in turn and returns the
        /// first match. Any other text, including null or empty, gives ConstructionObjectType.None.
        /// The text and the enum names do not always follow the same word order:
        /// "foundation_stairs" gives StairsFoundation and "foundation_stairs_triangle" gives
        /// StairsFoundationTriangle. A new construction type needs both an enum member and a branch
        /// here.
        /// </summary>
        public static ConstructionObjectType NameToConstructionObjectType(string constructionName)
        {
            if (constructionName == "foundation")
            {
                return ConstructionObjectType.Foundation;
            }

            if (constructionName == "wall")
            {
                return ConstructionObjectType.Wall;
            }

            if (constructionName == "wall_window")
            {
                return ConstructionObjectType.WallWindow;
            }

            if (constructionName == "wall_door")
            {
                return ConstructionObjectType.WallDoor;
            }

            if (constructionName == "stairs")
            {
                return ConstructionObjectType.Stairs;
            }

            if (constructionName == "ceiling")
            {
                return ConstructionObjectType.Ceiling;
            }

            if (constructionName == "foundation_rounded")
            {
                return ConstructionObjectType.FoundationRounded;
            }

            if (constructionName == "roof_edge")
            {
                return ConstructionObjectType.RoofEdge;
            }

            if (constructionName == "roof_corner")
            {
                return ConstructionObjectType.RoofCorner;
            }

            if (constructionName == "roof_corner_inner")
            {
                return ConstructionObjectType.RoofCornerInner;
            }

            if (constructionName == "roof_flat")
            {
                return ConstructionObjectType.RoofFlat;
            }

            if (constructionName == "foundation_stairs")
            {
                return ConstructionObjectType.StairsFoundation;
            }

            if (constructionName == "foundation_stairs_triangle")
            {
                return ConstructionObjectType.StairsFoundationTriangle;
            }

            if (constructionName == "wall_half")
            {
                return ConstructionObjectType.WallHalf;
            }

            if (constructionName == "foundation_fence_rounded")
            {
                return ConstructionObjectType.FoundationFenceRounded;
            }

            if (constructionName == "elevator_shaft")
            {
                return ConstructionObjectType.ElevatorShaft;
            }

            if (constructionName == "garage_ramp")
            {
                return ConstructionObjectType.GarageRamp;
            }

            if (constructionName == "wall_rounded")
            {
                return ConstructionObjectType.WallRounded;
            }

            if (constructionName == "ceiling_rounded")
            {
                return ConstructionObjectType.CeilingRounded;
            }

            if (constructionName == "roof_rounded")
            {
                return ConstructionObjectType.RoofRounded;
            }

            if (constructionName == "roof_triangle")
            {
                return ConstructionObjectType.RoofTriangle;
            }

            return ConstructionObjectType.None;
        }
    }
}
