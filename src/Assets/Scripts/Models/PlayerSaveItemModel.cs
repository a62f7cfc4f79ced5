/*
 * Builds the player's save record from a JSON string that fastJSON parses into dictionaries and
 * lists. Each entry is converted to its typed field through ObjectToOthersConvertor. The record
 * holds the logout time, bed state, position and rotation, stats, current craft, construction
 * squares, inventory, ground items and learned recipes.
 */
using System;
using System.Collections.Generic;
using fastJSON;

namespace Assets.Scripts.Models
{
    public class PlayerSaveItemModel
    {
        public DateTime LogoutTs;
        public bool OnBed;
        public List<float> Position;
        public List<float> Rotation;
        public Dictionary<string, float> Stats;
        public Dictionary<string, float> CurrentCraft;
        public List<ConstructionSquare> ConstructionSquares;
        public InventorySaveModel PlayerInventory;
        public List<GroundItemSaveModel> GroundItems;
        public List<ItemBaseSaveModel> LearnedRecipes;

        public static PlayerSaveItemModel ParseJsonStringToSaveItemModel(string jsString)
        {
            var res = new PlayerSaveItemModel();
            Dictionary<string, object> dResult = JSON.Instance.Parse(jsString) as Dictionary<string, object>;
            // Older saves may lack OnBed, which then reads as false.
            res.OnBed = dResult.ContainsKey("OnBed") && (bool)dResult["OnBed"];
            // LogoutTs, Position, Rotation, Stats, CurrentCraft, ConstructionSquares and
            // PlayerInventory are indexed directly, so a save missing any of them throws
            // KeyNotFoundException.
            res.LogoutTs = DateTime.Parse(dResult["LogoutTs"] as string);
            res.Position  = ObjectToOthersConvertor.ListObjToFloats(dResult["Position"] as List<object>);
            res.Rotation = ObjectToOthersConvertor.ListObjToFloats(dResult["Rotation"] as List<object>);
            res.Stats = ObjectToOthersConvertor.DictObjToFloats(dResult["Stats"] as Dictionary<string, object>);
            res.CurrentCraft = ObjectToOthersConvertor.DictObjToFloats(dResult["CurrentCraft"] as Dictionary<string, object>);
            res.ConstructionSquares = ObjectToOthersConvertor.ListObjToConstructionSquares(dResult["ConstructionSquares"] as List<object>);
            res.PlayerInventory = ObjectToOthersConvertor.ObjToPlayerInventory(dResult["PlayerInventory"]);
            // GroundItems and LearnedRecipes may be absent, in which case null is passed to the
            // convertor.
            res.GroundItems = ObjectToOthersConvertor.ObjToGroundItems(dResult.ContainsKey("GroundItems")?dResult["GroundItems"] as List<object>:null);
            res.LearnedRecipes = ObjectToOthersConvertor.ListObjToListItemBase(dResult.ContainsKey("LearnedRecipes") ? dResult["LearnedRecipes"] as List<object> : null);
            return res;
        }
    }
}
