/*
 * Tracks a vehicle body's condition and paint colour and keeps the car material's colour in step
 * with it. InitDefaults or RestoreFromModel must run first, because they create the repair and
 * paint slots that every other method reads. Repair spends items from the repair slot to raise
 * condition, RecalculateCondition wears it down in proportion to speed, and PaintBody spends a
 * paint item to change the colour. GetModel and RestoreFromModel carry slots, colour and condition
 * through a save component.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.TechSaveModels;
using Assets.Scripts.Models.Transport;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers.World.Technics.TransportCustomization
{
    public class TransportBodyController
    {
        private Material _carMaterial;
        private const string _localizedName = "ui-car_part-body";

        public float Condition;
        public Color BodyColor;

        public TransportBodyController(Material carMaterial)
        {
            _carMaterial = carMaterial;
        }

        public ItemHolderSlot RepairPartsSlot { get; protected set; }

        public ItemHolderSlot PaintSlot { get; protected set; }

        public void InitDefaults(TransportDefaultInitData initData)
        {
            RepairPartsSlot = new ItemHolderSlot(null);
            PaintSlot = new ItemHolderSlot(null);

            Condition = initData.BodyCondition;
            BodyColor = initData.PaintColor;

            UpdateBodyMeshColor();
        }

        #region Vehicle repair
        public void Repair()
        {
            // Only an item whose Names include "metal_fragment" repairs the body, and each unit
            // restores one point of condition.
            if (!RepairPartsSlot.IsFree() && RepairPartsSlot.PlacedItem.Item.Names.Contains("metal_fragment") && RepairPartsSlot.PlacedItem.Amount > 0)
            {
                // Example: Condition 72.6 floors to 72, so 28 points are needed. With 40
                // fragments, 28 are removed and Condition is set to 100. With 20 fragments, all 20
                // are added, giving 92.6, and the slot is emptied.
                var amountToRepair = 100 - Mathf.FloorToInt(Condition);

                if (amountToRepair < RepairPartsSlot.PlacedItem.Amount)
                {
                    RepairPartsSlot.RemoveItems(amountToRepair, true);
                    Condition = 100;
                }
                else
                {
                    Condition += RepairPartsSlot.PlacedItem.Amount;
                    RepairPartsSlot.SetItem(ItemHolder.ItemHolderNull, true);
                }
            }
        }

        #endregion

        public void RecalculateCondition(float speedValue)
        {
            // Wear is linear in speed. At speedValue 50, each call removes 0.175, and the result
            // is clamped so it never goes below 0.
            Condition -= 0.0035f * speedValue;

            if (Condition < 0)
            {
                Condition = 0;
            }
        }

        public ComponentOfSaveModel GetModel()
        {
            var model = new VehicleBodySaveModelComponent()
            {
                RepairSlotSaveModel = RepairPartsSlot.GetModel(),
                PaintSlotSaveModel = PaintSlot.GetModel(),
                BodyColor = BodyColor,
                Condition = Condition,
            };
            return model;
        }

        public void RestoreFromModel(BaseComponentsSaveModel saveModel)
        {
            // When the save has no body component, the body falls back to empty slots, full
            // condition and gray paint.
            var vehicleBodySaveModelComponent = saveModel.GetComponentByType(VehicleBodySaveModelComponent.StringName);

            if (vehicleBodySaveModelComponent != null)
            {
                var body = vehicleBodySaveModelComponent as VehicleBodySaveModelComponent;

                RepairPartsSlot = new ItemHolderSlot(body.RepairSlotSaveModel);
                PaintSlot = new ItemHolderSlot(body.PaintSlotSaveModel);
                Condition = body.Condition;
                BodyColor = body.BodyColor;
            }
            else
            {
                RepairPartsSlot = new ItemHolderSlot(null);
                Condition = 100;
                PaintSlot = new ItemHolderSlot(null);
                BodyColor = Color.gray;
            }

            UpdateBodyMeshColor();
        }

        public bool PaintBody()
        {
            if (!IsPaintInSlot())
            {
                return false;
            }

            // The paint item's crafted colour becomes the body colour, and the whole slot is
            // cleared whatever its amount.
            BodyColor = PaintSlot.PlacedItem.Item.CraftProperties.ItemColor;

            PaintSlot.SetItem(ItemHolder.ItemHolderNull, true);

            UpdateBodyMeshColor();

            return true;
        }

        private bool IsPaintInSlot()
        {
            // Paint counts only when the slot is occupied, the item's special type is Paint and
            // its craft properties are initialized.
            if (PaintSlot.IsFree() || PaintSlot.PlacedItem.Item.ItemType.SpecialItem != Models.Items.SpecialItemType.Paint ||
                PaintSlot.PlacedItem.Item.CraftProperties.Initialized == false)
            {
                return false;
            }

            return true;
        }

        private void UpdateBodyMeshColor()
        {
            // Writes to the Material instance given to the constructor, so every renderer using
            // that instance shows the new colour.
            _carMaterial.color = BodyColor;
            
        }
    }
}
