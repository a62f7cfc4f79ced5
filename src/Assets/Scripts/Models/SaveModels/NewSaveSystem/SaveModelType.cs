/*
 * Enumerates the save model kinds, numbered from zero in declaration order.
 */
namespace Models.SaveModels.NewSaveSystem
{
    public enum SaveModelType
    {
        ElectricalControlUnit,
        FuelTank,
        Generator,
        ElectricSwitch,
        ElectricConsumer,
        SwitchableConsumer,

        /// <summary>
        /// The blank line leaves no gap in numbering: DoorSaveModel is 6.
        /// </summary>
        DoorSaveModel,
        LootPointSaveModel,
        RgbLampSaveModel,
        BunkerLootButtonSaveModel
    }
}
