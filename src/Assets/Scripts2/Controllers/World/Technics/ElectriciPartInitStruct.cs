using System;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;

namespace Assets.Scripts.Controllers.World.Technics
{
    public struct ElectriciPartInitStruct :IComparable<ElectriciPartInitStruct>
    {
        public ItemBase Item;
        public ElectricitySystemPart ElectricitySystemPartGo;
        public BaseSceneSaveModel ComponentSaveModel;
        public BaseSceneSaveModel ViewSaveModel;

        public int CompareTo(ElectriciPartInitStruct obj)
        {
            return ComponentSaveModel.SaveModelType.CompareTo(obj.ComponentSaveModel.SaveModelType);
        }
    }
}
