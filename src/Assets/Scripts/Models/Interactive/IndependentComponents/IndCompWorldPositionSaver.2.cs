/*
 * Stores the object's world position and Euler rotation in a MainDataSaveModelComponent and
 * applies them back on load.
 */
using Assets.Scripts.Models.Interactive.Electricity;
using UnityEngine;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Models.Items.ItemComponents.ItemCharacteristicsComponents.UsableMethods.ConcreteUsableMethods;

namespace Assets.Scripts.Models.Interactive.IndependentComponents
{
    public class IndCompWorldPositionSaver : GameObjectIndependentComponent
    {
        public override ComponentOfSaveModel GetModel()
        {
            var result = new MainDataSaveModelComponent();
            var trans = transform;
            result.Position = trans.position;
            // The saved rotation is the world-space Euler angles, which are written back the same
            // way.
            result.Rotation = trans.eulerAngles;
            return result;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            var foundComponentOfSaveModel = saveModel.GetComponentByType(MainDataSaveModelComponent.StringName);
            // If the model has no such component, the transform is left unchanged.
            if (foundComponentOfSaveModel != null)
            {
                var foundModel = foundComponentOfSaveModel as MainDataSaveModelComponent;
                var trans = transform;
                trans.position = foundModel.Position;
                trans.eulerAngles = foundModel.Rotation;
            }
        }

    }
}
