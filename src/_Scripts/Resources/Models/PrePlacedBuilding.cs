/*
 * A building component whose save data holds only its Id; both loading a save and initializing
 * from a template call the same creation hook.
 */
using Models.Interactive;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;


namespace Models {
    public class PrePlacedBuilding : GameObjectMainComponent {
        public string Id;

        protected override BaseComponentsSaveModel GetBaseSaveModel() {
            PrePlacedBuildingSaveModel saveModel = new PrePlacedBuildingSaveModel();
            saveModel.BuildingId = Id;
            return saveModel;
        }

        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel) {
            // The hook runs on load only when the model casts to BaseBuildingSaveModel; any other
            // model is ignored.
            BaseBuildingSaveModel buildingSaveModel = saveModel as BaseBuildingSaveModel;
            if (buildingSaveModel != null) {
                OnObjectCreated();
            }
        }

        protected override void OnInitialize(TemplateBase template) {
            OnObjectCreated();
        }

        private void OnObjectCreated() {
            
        }
    }
}
