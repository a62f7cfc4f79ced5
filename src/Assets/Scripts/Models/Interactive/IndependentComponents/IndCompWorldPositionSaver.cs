/*
 * Saves and restores the object's world position and Euler rotation as a
 * MainDataSaveModelComponent within the shared component save model. On load, the transform is
 * left unchanged if that part is missing. It works alongside the other independent components,
 * which each read their own typed part of the same model.
 */
using Models.Interactive.Electricity;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UnityEngine;

namespace Models.Interactive.IndependentComponents {
    public class IndCompWorldPositionSaver : GameObjectIndependentComponent {
        #region Save&load methods

        public override ComponentOfSaveModel GetModel() {
            MainDataSaveModelComponent saveModelComponent = new MainDataSaveModelComponent();
            
            GameObject thisGameObject = gameObject;
            // Euler angles are stored instead of a quaternion and are applied back the same way in
            // SetModel.
            saveModelComponent.Position = thisGameObject.transform.position;
            saveModelComponent.Rotation = thisGameObject.transform.eulerAngles;
            
            return saveModelComponent;
        }
        
        public override void SetModel(BaseComponentsSaveModel saveModel) {
            ComponentOfSaveModel componentOfSaveModel = 
                saveModel.GetComponentByType(MainDataSaveModelComponent.StringName);
            // Saves that lack this part are skipped, so the object keeps its spawned position.
            if (componentOfSaveModel != null) {
                MainDataSaveModelComponent mainDataSaveModelComponent = 
                    componentOfSaveModel as MainDataSaveModelComponent;

                GameObject thisGameObject = gameObject;
                thisGameObject.transform.position = mainDataSaveModelComponent.Position;
                thisGameObject.transform.eulerAngles = mainDataSaveModelComponent.Rotation;
            }
        }
        
        #endregion
    }
}
