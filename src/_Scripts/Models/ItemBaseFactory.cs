/*
 * Turns a string item identifier into a newly built item object for the game's inventory and
 * crafting model. GetItem switches on the exact identifier text, and each matching case creates a
 * new instance of the corresponding ItemBase subtype. The identifiers cover weapons and tools,
 * clothing, raw resources, furniture and rug recipes, the placeable objects and rugs those recipes
 * describe, food, building pieces and utility objects. The factory holds no state, so any instance
 * gives the same results and each call returns a separate object. An identifier with no case is
 * reported through Unity's error log and yields null.
 */
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.Items.Common;
using Assets.Scripts.Models.Items.Construction;
using Assets.Scripts.Models.Items.Food;
using Assets.Scripts.Models.Items.Interior.Furniture;
using Assets.Scripts.Models.Items.Others;
using Assets.Scripts.Models.Items.Recipes;
using Assets.Scripts.Models.Items.Recipes.Furniture;
using Assets.Scripts.Models.Items.Recipes.Rugs;
using Assets.Scripts.Models.Items.Resource;
using Assets.Scripts.Models.Items.Weapon;
using Assets.Scripts.Models.Items.Сlothing;
using UnityEngine;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// Класс отвечает за создания предметов
    /// </summary>
    public class ItemBaseFactory
    {
        /// <summary>
        /// Matching is case-sensitive and counts spaces, so the key must equal a case label
        /// character for character. GetItem("Stone") returns a new StoneResource, while
        /// GetItem("stone") or GetItem("Stone ") matches no case, logs an error and returns null.
        /// Keys follow no single pattern: some are spaced, like "Metal Fragment", and some are
        /// joined, like "MetalOre". Check the exact label here rather than deriving it from a class
        /// name, and handle a null result at every call site.
        /// </summary>
        public ItemBase GetItem(string itemId)
        {
            // Stays null unless a case assigns it, and the check after the switch relies on this
            // starting value to detect an unknown key.
            ItemBase item = null;

            // A null itemId matches no case label, so it takes the same path as an unknown key.
            // The log line then shows nothing after the colon, because string concatenation treats
            // null as empty text.
            switch (itemId)
            {
                #region Weapons
                // Every case constructs a new object on each call, so two calls with the same key
                // give two distinct objects, and changes to one don't show in the other.
                case "Metal Hatchet":
                    {
                        item = new MetalHatchetItem();
                        break;
                    }
                case "Stone Hatchet":
                    {
                        item = new StoneHatchetItem();
                        break;
                    }
                case "Hammer":
                    {
                        item = new HammerItem();
                        break;
                    }
                case "Sledgehammer":
                    {
                        item = new SledgehammerItem();
                        break;
                    }
                case "Bow":
                    {
                        // Weapon classes mix naming styles: some end in Item, like
                        // MetalHatchetItem, and some don't, like Bow and Arrow. Callers pass the
                        // key, not the class name.
                        item = new Bow();
                        break;
                    }
                case "Arrow":
                    {
                        item = new Arrow();
                        break;
                    }
                case "Machete":
                    {
                        item = new Machete();
                        break;
                    }
                case "Crowbar":
                    {
                        item = new Crowbar();
                        break;
                    }
                #endregion

                #region Clothing
                // Clothing keys are single words that map to classes of the same name.
                case "Cap":
                    {
                        item = new Cap();
                        break;
                    }
                case "Vest":
                    {
                        item = new Vest();
                        break;
                    }
                case "Pants":
                    {
                        item = new Pants();
                        break;
                    }
                case "Boots":
                    {
                        item = new Boots();
                        break;
                    }
                #endregion

                #region Resources
                // "MetalOre", "SulfurOre" and "GlassFragment" are written without spaces, while
                // "Metal Fragment" and "Wood Plank" have them, so a caller passing "Metal Ore"
                // gets null.
                case "MetalOre":
                    {
                        item = new MetalOre();
                        break;
                    }
                case "SulfurOre":
                    {
                        item = new SulfurOre();
                        break;
                    }
                case "Sulfur":
                    {
                        item = new Sulfur();
                        break;
                    }
                case "Metal Fragment":
                    {
                        item = new MetalFragment();
                        break;
                    }
                // "Stone" and "Wood" build StoneResource and WoodResource. These raw materials are
                // separate from building pieces such as "Stone Wall" and "Wood Foundation" further
                // down, which have their own keys.
                case "Stone":
                    {
                        item = new StoneResource();
                        break;
                    }
                case "Wood Plank":
                    {
                        item = new WoodPlankItem();
                        break;
                    }
                case "Wood":
                    {
                        item = new WoodResource();
                        break;
                    }
                case "Cloth":
                    {
                        item = new Cloth();
                        break;
                    }
                case "GlassFragment":
                    {
                        item = new GlassFragment();
                        break;
                    }
                #endregion

                #region Recipes Furniture
                // Recipe keys are separate from the keys of the objects they describe. "Bed
                // Recipe" builds a BedRecipe, while "Bed" in the objects block builds a BedItem,
                // so a recipe and its product are two different lookups.
                case "Bed Recipe":
                    {
                        item = new BedRecipe();
                        break;
                    }
                // The spelling of this key differs from the RoomDividerCupboardRecipe class name,
                // so callers must pass the key exactly as written.
                case "Room Devider Recipe":
                    {
                        item = new RoomDividerCupboardRecipe();
                        break;
                    }
                case "Closed Cupboard Recipe":
                    {
                        item = new ClosedCupboardRecipe();
                        break;
                    }
                case "Office Desk Recipe":
                    {
                        item = new OfficeDeskRecipe();
                        break;
                    }
                case "Dinner Desk Recipe":
                    {
                        item = new DinnerDeskRecipe();
                        break;
                    }
                #endregion

                #region Recipes Rugs
                // Only one recipe sits in this region; the other rug recipes are in the
                // DressingRugs region below.
                case "Wilson Recipe":
                    {
                        item = new WilsonRecipe();
                        break;
                    }
                #endregion

                #region Recipes Common
                // "MetalHatchetRecipe" has no space before Recipe, unlike "Hammer Recipe" and
                // "Sledgehammer Recipe".
                case "MetalHatchetRecipe":
                    {
                        item = new MetalHatchetRecipe();
                        break;
                    }
                case "Hammer Recipe":
                    {
                        item = new HammerRecipe();
                        break;
                    }
                case "Sledgehammer Recipe":
                    {
                        item = new SledgehammerRecipe();
                        break;
                    }
                #endregion

                #region DressingRugs
                // The first three rug recipe keys are joined words, such as "OldRugRecipe", and
                // the rest are spaced, such as "Sheep Rug Recipe". Each finished rug uses its own
                // spaced key, such as "Old Rug".
                case "OldRugRecipe":
                    {
                        item = new OldRugRecipe();
                        break;
                    }
                case "BearRugRecipe":
                    {
                        item = new BearRugRecipe();
                        break;
                    }
                case "ZebraRugRecipe":
                    {
                        item = new ZebraRugRecipe();
                        break;
                    }
                case "Sheep Rug Recipe":
                    {
                        item = new SheepRugRecipe();
                        break;
                    }
                case "Coffee Rug Recipe":
                    {
                        item = new CoffeeRugRecipe();
                        break;
                    }
                case "Square Rug Recipe":
                    {
                        item = new SquareRugRecipe();
                        break;
                    }
                case "Cyrcle Rug Recipe":
                    {
                        item = new CyrcleRugRecipe();
                        break;
                    }
                case "Childhood Rug Recipe":
                    {
                        item = new ChildhoodRugRecipe();
                        break;
                    }
                case "Traditional Rug Recipe":
                    {
                        item = new TraditionalRugRecipe();
                        break;
                    }
                case "Modern Rug Recipe":
                    {
                        item = new ModernRugRecipe();
                        break;
                    }

                #endregion

                #region DressingRugs - Objects
                // These keys build the placeable objects. The furniture pairs with the recipes
                // above, for example "OfficeDesk" with "Office Desk Recipe", while "Workbench" has
                // no recipe key in this method.
                case "Wilson":
                    {
                        item = new Wilson();
                        break;
                    }
                case "Bed":
                    {
                        item = new BedItem();
                        break;
                    }
                // "CupboardRoomDivider" and "CupboardClosed" put the word Cupboard first, unlike
                // their recipe keys and class names.
                case "CupboardRoomDivider":
                    {
                        item = new RoomDividerCupboardItem();
                        break;
                    }
                case "CupboardClosed":
                    {
                        item = new ClosedCupboardItem();
                        break;
                    }
                case "OfficeDesk":
                    {
                        item = new OfficeDeskItem();
                        break;
                    }
                case "DinnerDesk":
                    {
                        item = new DinnerDeskItem();
                        break;
                    }
                case "Workbench":
                    {
                        item = new WorkbenchItem();
                        break;
                    }
                #endregion
                #region DressingRugs - Rugs
                // Most rug classes here are named through Models.Items.Others.Rugs, which C#
                // resolves outward from the enclosing Assets.Scripts.Models namespace. That
                // namespace is not among the using directives, so those types are reached by
                // qualified name, while OldRug and SheepRug resolve without qualification.
                case "Old Rug":
                    {
                        item = new OldRug();
                        break;
                    }
                case "Bear Rug":
                    {
                        item = new Models.Items.Others.Rugs.BearRug();
                        break;
                    }
                case "Zebra Rug":
                    {
                        item = new Models.Items.Others.Rugs.ZebraRug();
                        break;
                    }
                case "Sheep Rug":
                    {
                        item = new SheepRug();
                        break;
                    }
                case "Coffee Rug":
                    {
                        item = new Models.Items.Others.Rugs.CoffeeRug();
                        break;
                    }
                case "Square Rug":
                    {
                        item = new Models.Items.Others.Rugs.SquareRug();
                        break;
                    }
                case "Cyrcle Rug":
                    {
                        // Unlike its neighbours, CyrcleRug comes from Models.Items.Interior.Rugs.
                        item = new Models.Items.Interior.Rugs.CyrcleRug();
                        break;
                    }
                case "Childhood Rug":
                    {
                        item = new Models.Items.Others.Rugs.ChildhoodRug();
                        break;
                    }
                case "Traditional Rug":
                    {
                        item = new Models.Items.Others.Rugs.TraditionalRug();
                        break;
                    }
                case "Modern Rug":
                    {
                        item = new Models.Items.Others.Rugs.ModernRug();
                        break;
                    }

                #endregion

                #region Food
                // Filled and empty bottles are separate keys building separate classes, with
                // "Empty Bottled Water" producing EmptyBottleWater.
                case "Bottled Water":
                    {
                        item = new Models.Items.Food.BottledWater();
                        break;
                    }
                    
                case "Empty Bottled Water":
                    {
                        item = new EmptyBottleWater();
                        break;
                    }
                // The key "Fish Canned Food" builds the CannedFood class, and the class name alone
                // is not a valid key.
                case "Fish Canned Food":
                    {
                        item = new Models.Items.Food.CannedFood();
                        break;
                    }
                case "Meat":
                    {
                        item = new Meat();
                        break;
                    }
                // Raw and grilled meat are distinct keys producing distinct classes.
                case "Meat Grilled":
                    {
                        item = new MeatGrilled();
                        break;
                    }
                case "CoffeePack":
                    {
                        item = new Models.Items.Food.CoffeePack();
                        break;
                    }
                #endregion

                #region Building Items
                // Each material and shape of building piece has its own key, with wood and stone
                // variants listed separately.
                case "Wood Foundation":
                    {
                        item = new Models.Items.Construction.WoodFoundation();
                        break;
                    }
                case "Wood Wall":
                    {
                        item = new Models.Items.Construction.WoodWall();
                        break;
                    }
                case "Wood Wall Window":
                    {
                        item = new Models.Items.Construction.WoodWallWindow();
                        break;
                    }
                case "Wood Wall Door":
                    {
                        item = new Models.Items.Construction.WoodWallDoor();
                        break;
                    }
                case "Wood Ceiling":
                    {
                        item = new Models.Items.Construction.WoodCeiling();
                        break;
                    }
                // "Wooden Stairs" uses Wooden rather than the Wood prefix shared by the other wood
                // pieces.
                case "Wooden Stairs":
                    {
                        item = new WoodenStairs();
                        break;
                    }
                case "Glass Window Wall":
                    {
                        item = new Models.Items.Construction.GlassWindowWall();
                        break;
                    }
                case "Stone Wall":
                    {
                        item = new Models.Items.Construction.StoneWall();
                        break;
                    }
                case "Stone Foundation":
                    {
                        item = new Models.Items.Construction.StoneFoundation();
                        break;
                    }
                case "Stone Wall Door":
                    {
                        item = new StoneWallDoor();
                        break;
                    }
                #endregion
                #region Objects
                // The three MedKit sizes are separate keys, and "Meds" is another key distinct
                // from them.
                case "Bandage":
                    {
                        item = new Bandage();
                        break;
                    }
                case "Camp Fire":
                    {
                        item = new Models.Items.Common.CampFireItem();
                        break;
                    }
                case "Furnace":
                    {
                        item = new Models.Items.Common.FurnaceItem();
                        break;
                    }
                case "Fence":
                    {
                        item = new Models.Items.Common.FenceItem();
                        break;
                    }
                case "Inventory Box":
                    {
                        item = new InventoryBoxItem();
                        break;
                    }
                case "MedKit Small":
                    {
                        item = new Models.Items.Common.MedKitSmall();
                        break;
                    }
                case "MedKit Medium":
                    {
                        item = new Models.Items.Common.MedKitMedium();
                        break;
                    }
                case "MedKit Large":
                    {
                        item = new Models.Items.Common.MedKitLarge();
                        break;
                    }
                case "Well":
                    {
                        item = new Models.Items.Common.Well();
                        break;
                    }
                case "Meds":
                    {
                        item = new Models.Items.Common.Meds();
                        break;
                    }
                case "Torch":
                    {
                        item = new Models.Items.Common.TorchItem();
                        break;
                    }
                #endregion
            }


            // This branch runs both for an unknown key and for a null itemId. Debug.LogError
            // writes to the Unity console without throwing, so execution continues to the return.
            if (item == null)
            {
                Debug.LogError("Item not found : " + itemId);
            }

            // Returns a new instance for a known key and null otherwise. Nothing here throws for
            // bad input, so a caller that uses the result without checking it will fail later at
            // that point instead.
            return item;
        }
    }
}
