/*
 * Holds a player's three inventory sections (bag, quick slots and equipment) and converts them to
 * and from JSON. The JSON constructor reads each section by its key. If any of the three keys is
 * missing, it rebuilds all three sections from an older key layout. GetSerializedJson writes the
 * sections back under the same keys, so all three fields must be set first. A null object or the
 * empty constructor leaves them null.
 */
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels
{
    public class PlayerInventorySaveModel
    {
        public InventorySaveModel BagInventorySaveModel;
        public InventorySaveModel QuickSlotsInventorySaveModel;
        public InventorySaveModel EquipmentInventorySaveModel;

        public PlayerInventorySaveModel()
        {
        }

        public PlayerInventorySaveModel(JSONObject jsonObj)
        {
            if (jsonObj == null)
            {
                return;
            }
            // Set when any one of the three section keys is absent; for example, JSON holding only
            // BagInventorySaveModel still triggers migration.
            var needMigration = false;

            if (jsonObj.HasField("BagInventorySaveModel"))
            {
                BagInventorySaveModel = new InventorySaveModel(jsonObj["BagInventorySaveModel"]);
            }
            else
            {
                needMigration = true;
            }

            if (jsonObj.HasField("QuickSlotsInventorySaveModel"))
            {
                QuickSlotsInventorySaveModel = new InventorySaveModel(jsonObj["QuickSlotsInventorySaveModel"]);
            }
            else
            {
                needMigration = true;
            }

            if (jsonObj.HasField("EquipmentInventorySaveModel"))
            {
                EquipmentInventorySaveModel = new InventorySaveModel(jsonObj["EquipmentInventorySaveModel"]);
            }
            else
            {
                needMigration = true;
            }

            if (needMigration)
            {
                // Migration replaces all three sections, including any just read from new-style
                // keys.
                MigrateFromOldSave(jsonObj);
            }
        }

        /// <summary>
        /// Each section is created empty with a fixed slot count (bag 20, quick slots 5, equipment
        /// 4) before being filled from its old key.
        /// </summary>
        void MigrateFromOldSave(JSONObject jsonObj)
        {
            BagInventorySaveModel = new InventorySaveModel();
            BagInventorySaveModel.CreateEmptyModel(20);
            BagInventorySaveModel.RestoreFromOldSaveModel(jsonObj["ItemsInSlots"]);

            QuickSlotsInventorySaveModel = new InventorySaveModel();
            QuickSlotsInventorySaveModel.CreateEmptyModel(5);
            QuickSlotsInventorySaveModel.RestoreFromOldSaveModel(jsonObj["ItemsInQuickSlots"]);
            
            EquipmentInventorySaveModel = new InventorySaveModel();
            EquipmentInventorySaveModel.CreateEmptyModel(4);
            EquipmentInventorySaveModel.RestoreFromOldSaveModel(jsonObj["ItemsInEquipSlots"]);
        }

        /// <summary>
        /// Uses the same keys the constructor checks, so its output loads again without migration.
        /// </summary>
        public JSONObject GetSerializedJson()
        {
            var ret = new JSONObject();

            ret.AddField("BagInventorySaveModel", BagInventorySaveModel.GetSerializedJson());
            ret.AddField("QuickSlotsInventorySaveModel", QuickSlotsInventorySaveModel.GetSerializedJson());
            ret.AddField("EquipmentInventorySaveModel", EquipmentInventorySaveModel.GetSerializedJson());
            return ret;
        }
    }


    /// <summary>
    /// Every field is typed object, and nothing in this class fills or reads them.
    /// </summary>
    public class PlayerSaveItemModelDummy
    {
        public object LogoutTs;
        public object CurrentCycleTime;
        public object TotalSecondsPlayed;
        public object LastAirDropDay;
        public object SaveVersion;
        public object OnBed;
        public object CurrentScene;
        public object Position;
        public object Rotation;
        public object Stats;
        public object UpgradableStats;
        public object RatingsValues;
        public object SavedCraft;
        public object PlayerInventory;
        public object LearnedRecipes;
        public object Conditions;
        public object ScenesData;

        public PlayerSaveItemModelDummy()
        {
        }
    }
}
