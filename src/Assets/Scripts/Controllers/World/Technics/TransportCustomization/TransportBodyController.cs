/*
 * Tracks a vehicle body's wear, repair and paint, and keeps the car material's colour in step with
 * the stored colour. InitDefaults or RestoreFromModel must run first, because they create the
 * repair and paint slots that Repair, PaintBody and GetModel read. Repair turns metal fragments in
 * the repair slot into condition points. RecalculateCondition wears the body down with speed.
 * PaintBody takes the colour from a paint item, and every colour change is pushed to the shared
 * material through UpdateBodyMeshColor.
 */
using Controllers.InventoryData;
using Controllers.World.Base;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.TechSaveModels;
using Models.Transport;
using UnityEngine;

namespace Controllers.World.Technics.TransportCustomization
{
    public class TransportBodyController
    {
        /// <summary>
        /// The material passed in by the constructor; it is written to, not copied, so every
        /// renderer using it changes colour.
        /// </summary>
        private UnityEngine.Material _carMaterial;
        public ItemHolderSlot RepairPartsSlot { get; protected set; }
        public ItemHolderSlot PaintSlot { get; protected set; }

        /// <summary>
        /// Body condition; Repair fills it towards 100 and RecalculateCondition floors it at 0.
        /// </summary>
        public float Condition;
        public Color BodyColor;

        private const string _localizedName = "ui-car_part-body";

        public TransportBodyController(UnityEngine.Material carMaterial)
        {
            _carMaterial = carMaterial;
        }

        public void InitDefaults(TransportDefaultInitData initData)
        {
            RepairPartsSlot = new ItemHolderSlot(null);
            PaintSlot = new ItemHolderSlot(null);
            Condition = initData.BodyCondition;
            BodyColor = initData.PaintColor;
            // Applies the starting paint colour to the material right away.
            UpdateBodyMeshColor();
        }

        /// <summary>
        /// Each metal fragment in the repair slot restores one condition point. Example: Condition
        /// 73.6 floors to 73, so 27 points are missing. With 40 fragments, 27 are removed and
        /// Condition becomes 100. With 20 fragments, all 20 are used, Condition becomes 93.6 and
        /// the slot is emptied. Equal counts take the else branch and use up the whole stack. Any
        /// other item in the slot is left untouched.
        /// </summary>
        public void Repair()
        {
            if (!RepairPartsSlot.IsFree())
            {
                if (RepairPartsSlot.PlacedItem.Item.Names.Contains("metal_fragment") &&
                    RepairPartsSlot.PlacedItem.Amount > 0)
                {
                    int restPoints = 100 - Mathf.FloorToInt(Condition);
                    if (restPoints < RepairPartsSlot.PlacedItem.Amount)
                    {
                        RepairPartsSlot.RemoveItems(restPoints, true);
                        Condition = 100;
                    }
                    else
                    {
                        Condition += RepairPartsSlot.PlacedItem.Amount;
                        RepairPartsSlot.SetItem(ItemHolder.ItemHolderNull, true);
                    }
                }
            }
        }

        /// <summary>
        /// Wear grows with speed: at a speed value of 100, each call takes off 0.35 points.
        /// </summary>
        public void RecalculateCondition(float speedValue)
        {
            Condition -= (speedValue * 0.0035f);
            if (Condition < 0)
            {
                Condition = 0;
            }
        }

        /// <summary>
        /// Stores both slot models, the colour and the condition under the body component type.
        /// </summary>
        public ComponentOfSaveModel GetModel()
        {
            VehicleBodySaveModelComponent saveModel = new VehicleBodySaveModelComponent();
            saveModel.RepairSlotSaveModel = RepairPartsSlot.GetModel();
            saveModel.PaintSlotSaveModel = PaintSlot.GetModel();
            saveModel.BodyColor = BodyColor;
            saveModel.Condition = Condition;
            return saveModel;
        }
                
        /// <summary>
        /// A save without a body component gets a fresh body with condition 100, grey paint and
        /// empty slots. The material colour is updated on both paths.
        /// </summary>
        public void RestoreFromModel(BaseComponentsSaveModel saveModel)
        {
            ComponentOfSaveModel componentSaveModel = saveModel.GetComponentByType(VehicleBodySaveModelComponent.StringName);
            if (componentSaveModel != null)
            {
                var saveObj = componentSaveModel as VehicleBodySaveModelComponent;
                RepairPartsSlot = new ItemHolderSlot(saveObj.RepairSlotSaveModel);
                PaintSlot = new ItemHolderSlot(saveObj.PaintSlotSaveModel);
                Condition = saveObj.Condition;
                BodyColor = saveObj.BodyColor;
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

        /// <summary>
        /// Returns false and changes nothing unless a valid paint item is in the slot. On success
        /// the whole paint stack is used up and its colour becomes the body colour.
        /// </summary>
        public bool PaintBody()
        {
            if (!IsPaintInSlot())
            {
                return false;
            }

           BodyColor = PaintSlot.PlacedItem.Item.CraftProperties.ItemColor;
           PaintSlot.SetItem(ItemHolder.ItemHolderNull, true);
           UpdateBodyMeshColor();

           return true;
        }
        
        /// <summary>
        /// Paint counts only when the item's special type is Paint and its craft properties have
        /// been initialized, since the colour is read from those properties.
        /// </summary>
        private bool IsPaintInSlot()
        {
            if (PaintSlot.IsFree())
            {
                return false;
            }

            if (PaintSlot.PlacedItem.Item.ItemType.SpecialItem != SpecialItemType.Paint ||
                 !PaintSlot.PlacedItem.Item.CraftProperties.Initialized)
            {
                return false;
            }

            return true;
        }

        private void UpdateBodyMeshColor()
        {
            _carMaterial.color = BodyColor;
        }
    }
}
