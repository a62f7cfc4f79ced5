/*
 * Groups an item, its electricity part object and two save models. Instances sort by the component
 * save model's SaveModelType, so ComponentSaveModel must be set on both values being compared.
 */
using System;
using Models.Items;
using Models.Interactive.Electricity;
using Models.SaveModels.NewSaveSystem;

namespace Controllers.World.Technics
{
    public struct ElectriciPartInitStruct :IComparable<ElectriciPartInitStruct>
    {
        public ItemBase Item;
        public GameObjectIndependentComponent ElectricitySystemPartGo;
        public BaseSceneSaveModel ComponentSaveModel;
        public BaseSceneSaveModel ViewSaveModel;

        public int CompareTo(ElectriciPartInitStruct obj)
        {
            return ComponentSaveModel.SaveModelType.CompareTo(obj.ComponentSaveModel.SaveModelType);
        }
    }
}
