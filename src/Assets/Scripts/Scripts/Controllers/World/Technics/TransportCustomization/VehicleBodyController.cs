/*
 * Tracks a vehicle body's condition and color, plus two slots used to change them: one for repair
 * material and one for paint. RecalculateCondition lowers Condition while driving, and Repair
 * turns "metal_fragment" items into condition up to 100. PaintBody takes a paint item's color and
 * announces the change on the owning GlobalVehicleController's ModelViewEventLink. State comes
 * from InitDefaults or RestoreFromModel and is saved through GetModel.
 */
using Controllers.InventoryData;
using Controllers.Map;
using Controllers.World.Base;
using static Models.FactoryManager;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.TechSaveModels;
using Models.Transport;
using UnityEngine;

namespace Controllers.World.Technics.TransportCustomization
{
    public class VehicleBodyController
    {
        public bool IsInitialized { get; private set; }
        /// <summary>
        /// Condition on a 0 to 100 scale, set to 100 when no save exists.
        /// </summary>
        public float Condition;
        public ItemHolderSlot RepairPartsSlot { get; protected set; }
        public ItemHolderSlot PaintSlot { get; protected set; }
        public Color BodyColor;

        private GlobalVehicleController _globalVehicleController;

        public VehicleBodyController(GlobalVehicleController globalVehicleController)
        {
            _globalVehicleController = globalVehicleController;
        }
        
        public void InitDefaults(TransportDefaultInitData initData)
        {
            RepairPartsSlot = new ItemHolderSlot(null);
            PaintSlot = new ItemHolderSlot(null);
            Condition = initData.BodyCondition;
            BodyColor = initData.PaintColor;
            IsInitialized = true;
        }

        public void Repair()
        {
            if (RepairPartsSlot.HasItemAmount("metal_fragment")>0)
            {
                // Missing whole points: a condition of 72.6 gives 100 - 72 = 28.
                int remainHealth = 100 - Mathf.FloorToInt(Condition);
                // With 40 fragments, 28 are used and the body is set to 100; with 20, all of them
                // are used and condition rises to 92.6.
                if (remainHealth < RepairPartsSlot.PlacedItem.Amount)
                {
                    RepairPartsSlot.RemoveItems(remainHealth);
                    Condition = 100;
                }
                else
                {
                    Condition += RepairPartsSlot.PlacedItem.Amount;
                    RepairPartsSlot.SetItem(ItemHolder.ItemHolderNull);
                }
            }
        }
        
        public void RecalculateCondition(float speedKph, float deltaTime)
        {
            // At 80 kph over a 0.5 second tick, condition drops by 1; it is held at 0.
            Condition -= speedKph * deltaTime * 0.025f;
            if (Condition < 0)
            {
                Condition = 0;
            }
        }

        public ComponentOfSaveModel GetModel()
        {
            var model = new VehicleBodySaveModelComponent();
            model.RepairSlotSaveModel = RepairPartsSlot.GetModel();
            model.PaintSlotSaveModel = PaintSlot.GetModel();
            model.BodyColor = BodyColor;
            model.Condition = Condition;
            return model;
        }

        public void RestoreFromModel(BaseComponentsSaveModel saveModel)
        {
            var data = saveModel.GetComponentByType(VehicleBodySaveModelComponent.StringName);

            if (data != null)
            {
                var body = data as VehicleBodySaveModelComponent;
                RepairPartsSlot = new ItemHolderSlot(body.RepairSlotSaveModel);
                PaintSlot = new ItemHolderSlot(body.PaintSlotSaveModel);
                Condition = body.Condition;
                BodyColor = body.BodyColor;
                IsInitialized = true;
            }
            else
            {
                // With no saved body: fresh slots, full condition and gray paint, with
                // IsInitialized unchanged.
                RepairPartsSlot = new ItemHolderSlot(null);
                Condition = 100;
                PaintSlot = new ItemHolderSlot(null);
                BodyColor = Color.gray;
            }
        }

        public bool PaintBody()
        {
            if (IsPaintInSlot() == false)
            {
                return false;
            }
            
            BodyColor = PaintSlot.PlacedItem.Item.CraftProperties.ItemColor;
            // The whole paint stack is cleared after one repaint.
            PaintSlot.SetItem(ItemHolder.ItemHolderNull);
            // Listeners of the vehicle's model view receive "on_body_repainted" with no payload.
            _globalVehicleController.ModelViewEventLink.Publish("on_body_repainted", null);
            return true;
        }

        private bool IsPaintInSlot()
        {
            // IsFree is checked first so that PlacedItem is not read from an empty slot; the item
            // must also be of Paint type, with initialized craft properties that carry the color.
            if (PaintSlot.IsFree() || PaintSlot.PlacedItem.Item.ItemType.SpecialItem!=SpecialItemType.Paint || PaintSlot.PlacedItem.Item.CraftProperties.Initialized==false )
            {
                return false;
            }

            return true;
        }
    }
}
